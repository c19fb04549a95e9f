/*
 * A window that also pauses the audio track and locks dialog clicks while it is open, then resumes
 * the track and unlocks clicks when it closes.
 */
namespace MelsaVo
{
    public class WindowPause : Window
    {
        private void OnEnable() 
        {
            // Clicks are locked only when a dialog page is showing, and the unlock on disable uses
            // the same check.
            if (DialogsController.Instance != null)
                if (DialogsController.Instance.CurrentPage != null)
                    DialogsController.Instance.IsClickAvailable = false;
            Game.AnyWindowActive = true;
            AudioController.PauseTrack();
        }
        private void OnDisable()
        {
            if (DialogsController.Instance != null)
                if (DialogsController.Instance.CurrentPage != null)
                    DialogsController.Instance.UnLockClick();
            Game.AnyWindowActive = false;
            AudioController.ResumeTrack();
        }
        private void FixedUpdate()
        {
            Game.AnyWindowActive = true;
        }
        public new void Destroy()
        {
            AudioController.ResumeTrack();
            Destroy(gameObject);
        }
    }
}
