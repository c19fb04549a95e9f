/*
 * Holds Game.AnyWindowActive true while this window is enabled and clears it on disable.
 * FixedUpdate reasserts the flag each physics step, so another window closing cannot leave it
 * false while this one is open.
 */
using UnityEngine;

namespace MelsaVo
{
    public class Window : MonoBehaviour
    {
        private void OnEnable() {

            Game.AnyWindowActive = true;
        }
        private void OnDisable()
        {
            Game.AnyWindowActive = false;
        }
        private void FixedUpdate()
        {
            Game.AnyWindowActive = true;
        }
        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }
        public void Destroy()
        {
            Destroy(gameObject);
        }
    }
}
