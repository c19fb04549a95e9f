using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MelsaVo.Host
{
    /// <summary>
    /// Pieces that every scene builder uses: objects, texts, buttons and images as a scene holds them.
    /// </summary>
    public static partial class SceneBuilders
    {
        /// <summary>
        /// A new object under parent, or a scene root when parent is null.
        /// </summary>
        public static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            GameObject gameObject = new GameObject(name);
            if (parent != null)
            {
                gameObject.transform.SetParent(parent.transform);
            }
            gameObject.SetActive(active);
            return gameObject;
        }

        public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        public static TMP_Text Text(string name, GameObject parent, string text = "")
        {
            TMP_Text label = Add<TextMeshProUGUI>(name, parent);
            label.text = text;
            return label;
        }

        /// <summary>
        /// A text that LocalizationModule fills from strings.xml.
        /// </summary>
        public static TMP_Text Label(string name, GameObject parent, string key, bool lower = false)
        {
            TMP_Text label = Text(name, parent);
            LocalizationModule module = label.gameObject.AddComponent<LocalizationModule>();
            module.Key = key;
            module.LocalizableText = label;
            module.ToLowe = lower;
            return label;
        }

        /// <summary>
        /// A button with a localized caption; in a prefab, listeners should be methods of the
        /// prefab's own components so that its copies call their own.
        /// </summary>
        public static Button Button(string name, GameObject parent, string key, params UnityAction[] onClick)
        {
            Button button = Add<Button>(name, parent);
            button.gameObject.AddComponent<Image>();
            if (key != null)
            {
                Label("Text", button.gameObject, key);
            }
            foreach (UnityAction action in onClick)
            {
                button.onClick.AddListener(action);
            }
            return button;
        }

        public static Image Image(string name, GameObject parent, string sprite = null, bool active = true)
        {
            Image image = Add<Image>(name, parent, active);
            if (sprite != null)
            {
                image.sprite = Engine.BlankSprite(sprite);
            }
            return image;
        }

        /// <summary>
        /// Sets a serialized field that the script exposes without a setter, as the scene file does.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    
        /// <summary>
        /// A scene's dialogs: the controller with its background, text and Skip button, and its pages.
        /// </summary>
        public static DialogsController Dialogs(params DialogPage[] pages)
        {
            DialogsController dialogs = Add<DialogsController>("Dialogs");
            dialogs.Animator = dialogs.gameObject.AddComponent<Animator>();
            dialogs.BackgroundImage = Image("Background", dialogs.gameObject, null, false);
            dialogs.DialogText = Text("Text", dialogs.BackgroundImage.gameObject);
            dialogs.SkipButtonObject = Button("Skip", dialogs.BackgroundImage.gameObject, "button_skip", dialogs.SkipDialog).gameObject;
            dialogs.DialogPages.AddRange(pages);
            return dialogs;
        }

        /// <summary>
        /// An autoplay dialog page of an open level, one step a text; the first step shows the character.
        /// </summary>
        public static DialogPage Dialog(int id, int world, int level, int autoClickTime, params string[] texts)
        {
            DialogPage page = new DialogPage { Id = id, Key = "dialog_" + id, World = world, Level = level, Autoplay = true, LevelToAvailableState = LevelStates.IsOpen, EndDialogEvent = new UnityEvent(), Steps = new List<DialogStep>() };
            foreach (string text in texts)
            {
                page.Steps.Add(new DialogStep { LockClickTime = 1, AutoClickTime = autoClickTime, StepColor = Color.white, AvailableSkipButton = true, TextKey = text, StepBackgroundSprite = Engine.BlankSprite("dialog_back"), Animation = page.Steps.Count == 0 ? DialogAnimations.Character1Show : DialogAnimations.Blank });
            }
            return page;
        }
    }
}
