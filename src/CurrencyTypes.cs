/*
 * Enumerates currency kinds, numbered from 0 in declaration order.
 */
using UnityEngine;

namespace MelsaVo
{
    public enum CurrencyTypes
    {
        CurrencyType1,
        CurrencyType2,
        /// <summary>
        /// EnumCount has the value 2, the number of members declared before it.
        /// </summary>
        EnumCount
    }
}
