/*
 * Drives the Minigame scene through the test Engine. Each test clears shared Game flags, boots the
 * Loader, sets Game.CurrentBackSelect to a picture number and loads the scene. It then clicks
 * triggers or presses buttons and checks the counter, label fills, audio, coin state and scene
 * changes. The helpers prefix "Minigame/" to paths and read state through
 * MinigameController.Instance, so they only work after Open has loaded the scene. Picture numbers
 * start at 1, while the controller's PointsTriggerPolygon and TriggerAreasPositions lists are read
 * at the picture number minus one.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MelsaVo.Tests
{
    /// <summary>
    /// The Minigame scene as the host builds it: opening a picture, finding differences, the finish,
    /// the hint, and the windows and ways out.
    /// </summary>
    public class MinigameTests : EngineTest
    {
        /// <summary>
        /// The instance is read fresh on each use, so after a restart this returns the new
        /// controller, which WindowsRestartAndBack relies on.
        /// </summary>
        private static MinigameController Ctl => MinigameController.Instance;

        /// <summary>
        /// Runs the Loader, then loads the minigame as the map's MinigameButton does.
        /// </summary>
        private static void Open(int index)
        {
            // Clears the three shared Game flags first so that state left by an earlier finish or
            // window does not carry into this test.
            Game.AnyWindowActive = Game.OpenMinigamesSelect = Game.MinigameCoinsAvailable = false;
            Engine.LoadScene("Loader");
            Engine.RunFrames(3);
            // The picture number is set before LoadSceneAsync, and Open(2) must show the
            // minigame_2 sprites, so the scene reads this value when it loads.
            Game.CurrentBackSelect = index;
            ScenesController.LoadSceneAsync(Scenes.Minigame);
            Engine.RunFrames(2);
        }

        /// <summary>
        /// Every lookup is relative to the Minigame root, e.g. At("Left/Label 3") finds
        /// "Minigame/Left/Label 3".
        /// </summary>
        private static GameObject At(string path) => Engine.Find("Minigame/" + path);

        /// <summary>
        /// The text has the form found/total, e.g. "0/5" right after opening.
        /// </summary>
        private static string Counter => At("Counter").GetComponent<TMP_Text>().text;

        /// <summary>
        /// Clicks a trigger rect ("Left/Trigger 2") with the mouse; wait lets the mark fill.
        /// </summary>
        private static void ClickTrigger(string path, bool wait = true)
        {
            // ClickOn comes from the EngineTest base; skipping the wait lets a second click follow
            // at once, as FindingADifferenceMarksBothPicturesOnce does.
            ClickOn("Minigame/" + path);
            if (wait) Engine.RunSeconds(0.3f);
        }

        /// <summary>
        /// Finds the AudioSource on the child of AudioController named after the key, so the key's
        /// name must match that child's name.
        /// </summary>
        private static bool Playing(AudioKey key) => Engine.Find("AudioController/" + key).GetComponent<AudioSource>().isPlaying;

        private static void FindAll()
        {
            // Clicks Left for even and Right for odd indices 0 to 4, which covers all five
            // differences because a trigger on either picture counts.
            for (int i = 0; i < 5; i++) ClickTrigger((i % 2 == 0 ? "Left" : "Right") + "/Trigger " + i);
        }

        [Fact]
        public void OpeningSetsPicturesBackgroundAndDifferences()
        {
            Open(2);
            Assert.Equal("minigame_2_left", At("Left/Picture").GetComponent<Image>().sprite.name);
            Assert.Equal("minigame_2_right", At("Right/Picture").GetComponent<Image>().sprite.name);
            // Picture 2 must leave only the second of the three background objects active.
            Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(new[] { 1, 2, 3 }, m => Engine.Find("Background/Background " + m).activeSelf));
            for (int i = 0; i < 5; i++)
            {
                // Element 0 holds the rotation (x and z Euler angles), element 1 the position and
                // element 2 the size, as the asserts below read them; index 1 is picture 2.
                List<Vector2> shape = Ctl.PointsTriggerPolygon[1].PointsTrigger[i].Vector2s;
                foreach (string side in new[] { "Left", "Right" })
                {
                    RectTransform trigger = (RectTransform)At(side + "/Trigger " + i).transform;
                    Assert.Equal(shape[1], trigger.anchoredPosition);
                    Assert.Equal(shape[2], trigger.sizeDelta);
                    Assert.Equal(shape[2], trigger.GetComponent<BoxCollider2D>().size);
                    Assert.Equal(Quaternion.Euler(shape[0].x, 0, shape[0].y), trigger.localRotation);
                    Assert.Equal(Ctl.TriggerAreasPositions[1].Vector2s[i], At(side + "/Label " + i).GetComponent<Image>().rectTransform.anchoredPosition);
                }
            }
            Assert.Equal("0/5", Counter);
            Color before = At("Hint").GetComponent<Image>().color;
            // The hint image colour must change within ten frames, so an animation runs on it from
            // the start.
            Engine.RunFrames(10);
            Assert.NotEqual(before, At("Hint").GetComponent<Image>().color);
        }

        [Fact]
        public void FindingADifferenceMarksBothPicturesOnce()
        {
            Open(1);
            ClickTrigger("Left/Trigger 3");
            Assert.Equal("1/5", Counter);
            Assert.Equal(1f, At("Left/Label 3").GetComponent<Image>().fillAmount);
            Assert.Equal(1f, At("Right/Label 3").GetComponent<Image>().fillAmount);
            Assert.Equal(0f, At("Left/Label 2").GetComponent<Image>().fillAmount);

            // Clicking the same difference on the other picture must not count it again.
            ClickTrigger("Right/Trigger 3");
            Assert.Equal("1/5", Counter);

            // Trigger 1 is clicked without waiting and Trigger 2 right after it, yet the count
            // only reaches 2 and Label 2 stays empty, so a click during the first mark's fill is
            // ignored.
            ClickTrigger("Left/Trigger 1", false);
            ClickTrigger("Left/Trigger 2");
            Assert.Equal("2/5", Counter);
            Assert.Equal(0f, At("Left/Label 2").GetComponent<Image>().fillAmount);

            // While the Rules window is open, trigger clicks are not counted.
            Assert.True(Press("Minigame/Rules"));
            ClickTrigger("Left/Trigger 2");
            Assert.Equal("2/5", Counter);
        }

        [Fact]
        public void LastFindRunsTheFinishInOrder()
        {
            Open(3);
            // After four finds, no part of the finish has started yet.
            for (int i = 0; i < 4; i++) ClickTrigger("Left/Trigger " + i);
            Assert.False(Playing(AudioKey.LevelComplete));
            Assert.False(At("Fanfare").activeSelf);

            ClickTrigger("Left/Trigger 4");
            Assert.True(Playing(AudioKey.LevelComplete));
            // Only picture 3's coin state is marked achieved.
            Assert.True(PlayerController.Instance.GetAchievedMICoinsState(3).Achieved);
            Assert.False(PlayerController.Instance.GetAchievedMICoinsState(1).Achieved);
            Assert.True(Game.MinigameCoinsAvailable);
            Assert.True(At("Fanfare").activeSelf);
            Assert.True(At("Complete Window").activeSelf);

            // The scene is still Minigame at 2.5 s but has become Map by 3 s, so the return
            // happens between those times, and the map then shows Layer 4.
            Engine.RunSeconds(2.5f);
            Assert.Equal("Minigame", Engine.ActiveSceneName);
            Engine.RunSeconds(0.5f);
            Assert.Equal("Map", Engine.ActiveSceneName);
            Assert.True(Engine.Find("Layer 4").activeInHierarchy);
        }

        [Fact]
        public void HintFliesToTheDifferenceAndReloads()
        {
            Open(1);
            // Press returns whether the button took the press; it returns false further down, once
            // the hint is disabled.
            Assert.True(Press("Minigame/Hint"));
            Assert.False(At("Hint").GetComponent<Button>().interactable);
            Assert.True(At("Hint Effect").activeSelf);

            // After 1.3 s the effect has finished flying and sits at picture 1's first label
            // position, where the stars burst, and the button shows a countdown starting at 10.
            Engine.RunSeconds(1.3f);
            Vector2 target = Ctl.TriggerAreasPositions[0].Vector2s[0];
            Assert.False(At("Hint Effect").activeSelf);
            Assert.Equal((Vector3)target, At("Hint Effect").transform.localPosition);
            Assert.True(At("Stars Explosion").activeSelf);
            Assert.Equal(target, ((RectTransform)At("Stars Explosion").transform).anchoredPosition);
            Assert.Equal("10", At("Hint/Text").GetComponent<TMP_Text>().text);

            // The countdown reads 5 at about 7.3 s and gives way to "Hint" and an interactable
            // button about 5.2 s later.
            Engine.RunSeconds(6f);
            Assert.Equal("5", At("Hint/Text").GetComponent<TMP_Text>().text);
            Assert.False(Press("Minigame/Hint"));

            Engine.RunSeconds(5.2f);
            Assert.Equal("Hint", At("Hint/Text").GetComponent<TMP_Text>().text);
            Assert.True(At("Hint").GetComponent<Button>().interactable);
        }

        [Fact]
        public void WindowsRestartAndBack()
        {
            Open(1);
            Assert.True(Press("Minigame/Rules"));
            Assert.True(At("Rules Window").activeSelf);
            Assert.True(Press("Minigame/Rules Window/Close"));
            Assert.False(At("Rules Window").activeSelf);

            ClickTrigger("Left/Trigger 0");
            // Kept so the test can show that Restart brings in a new controller with the counter
            // reset.
            MinigameController first = Ctl;
            Assert.True(Press("Minigame/Pause"));
            Assert.True(At("Pause Window").activeSelf);
            Assert.True(Press("Minigame/Pause Window/Restart"));
            Engine.RunFrame();
            Assert.Equal("Minigame", Engine.ActiveSceneName);
            Assert.NotSame(first, Ctl);
            Assert.Equal("0/5", Counter);
            ClickTrigger("Left/Trigger 0");
            Assert.Equal("1/5", Counter);

            Assert.True(Press("Minigame/Back"));
            // Back reaches Map within two frames, with Layer 4 active.
            Engine.RunFrames(2);
            Assert.Equal("Map", Engine.ActiveSceneName);
            Assert.True(Engine.Find("Layer 4").activeInHierarchy);
        }

        [Theory]
        [InlineData(new[] { 4, 0, 2 }, new[] { 1, 3 }, "3/5")]
        public void CounterAndLabelIndicesFollowTheFinds(int[] clicks, int[] left, string counter)
        {
            Open(1);
            foreach (int i in clicks) ClickTrigger("Right/Trigger " + i);
            Assert.Equal(left, Ctl.LabelIndices);
            Assert.Equal(counter, Counter);
        }

        [Fact]
        public void SecondFinishGivesNoCoins()
        {
            Open(2);
            FindAll();
            Assert.True(Game.MinigameCoinsAvailable);
            // The 3.2 s wait lets the first finish leave for the map before the same picture is
            // loaded again directly.
            Engine.RunSeconds(3.2f);
            Game.CurrentBackSelect = 2;
            ScenesController.LoadSceneAsync(Scenes.Minigame);
            Engine.RunFrames(2);
            FindAll();
            // A second finish of picture 2 leaves MinigameCoinsAvailable false, while the coin
            // state stays achieved.
            Assert.False(Game.MinigameCoinsAvailable);
            Assert.True(PlayerController.Instance.GetAchievedMICoinsState(2).Achieved);
        }

        [Theory]
        [InlineData(new[] { 0 }, 1)]
        public void HintTargetsTheLowestUnfound(int[] found, int target)
        {
            // With difference 0 found, the hint goes to difference 1 of picture 3, which is read
            // at list index 2.
            Open(3);
            foreach (int i in found) ClickTrigger("Left/Trigger " + i);
            Assert.True(Press("Minigame/Hint"));
            Engine.RunSeconds(1.3f);
            Assert.Equal((Vector3)Ctl.TriggerAreasPositions[2].Vector2s[target], At("Hint Effect").transform.localPosition);
            Assert.Equal(Ctl.TriggerAreasPositions[2].Vector2s[target], ((RectTransform)At("Stars Explosion").transform).anchoredPosition);
        }
    }
}
