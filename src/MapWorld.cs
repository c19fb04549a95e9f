/*
 * Represents one clickable world on the map. Initialize, called by MapController.Initialize, binds
 * it to the player's saved WorldData with the same Id and raises OpenStateEvent for open worlds.
 * Hover raises the enter and exit events, and a click selects the world through MapController or
 * opens the lock window; all of this is ignored while any window is active.
 */
using UnityEngine;
using UnityEngine.Events;

namespace MelsaVo
{
    public class MapWorld : MonoBehaviour
    {
        #region > Variables
        [SerializeField, Space]
        private int id;
        public int Id { get { return id; } set { id = value; } }

        [SerializeField, Space]
        private Animator animator;
        public Animator Animator { get { return animator; } set { animator = value; } }

        [SerializeField, Space]
        private WorldData data;
        public WorldData Data { get { return data; } set { data = value; } }

        [SerializeField, Space]
        private UnityEvent closeStateEvent;
        public UnityEvent CloseStateEvent { get { return closeStateEvent; } set { closeStateEvent = value; } }

        [SerializeField, Space]
        private UnityEvent openStateEvent;
        public UnityEvent OpenStateEvent { get { return openStateEvent; } set { openStateEvent = value; } }

        [SerializeField, Space]
        private UnityEvent onMouseEnterEvent;
        public UnityEvent OnMouseEnterEvent { get { return onMouseEnterEvent; } set { onMouseEnterEvent = value; } }

        [SerializeField, Space]
        private UnityEvent onMouseExitEvent;
        public UnityEvent OnMouseExitEvent { get { return onMouseExitEvent; } set { onMouseExitEvent = value; } }
        #endregion

        #region << Methods

        public void Initialize()
        {
            // Data keeps its previous value when no saved entry has this Id.
            for (int i = 0; i < PlayerController.Instance.CurrentPlayerData.WorldsData.Count; ++i)
            {
                if (Id == PlayerController.Instance.CurrentPlayerData.WorldsData[i].Id)
                {
                    Data = PlayerController.Instance.CurrentPlayerData.WorldsData[i];
                    break;
                }
            }

            // Only the open state raises an event here; a locked world stays as set up in the
            // scene.
            if (Data.IsOpen == true)
                OpenStateEvent?.Invoke();
        }

        public void PlayAnimation(string name)
        {
            Animator.Play(name);
        }
        #endregion

        private void OnMouseEnter()
        {
            if (!Game.AnyWindowActive)
                OnMouseEnterEvent?.Invoke();
        }

        private void OnMouseExit()
        {
            if (!Game.AnyWindowActive)
                OnMouseExitEvent?.Invoke();
        }

        private void OnMouseDown()
        {
            // Clicks are also ignored while a dialog is active, unlike hover.
            if (!Game.AnyWindowActive && !DialogsController.Instance.DialogIsActive())
            {
                // For a locked world the lock coroutine runs on this component rather than on
                // MapController.
                if (Data.IsOpen)
                    MapController.Instance.SelectWorld(this);

                else
                    StartCoroutine(MapController.Instance.ShowWorldLockWindow());
            }
        }
    }
}
