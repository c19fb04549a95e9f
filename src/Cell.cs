/*
 * Runs one grid cell that takes mouse input and shows a plain, colored, crossed or mistaken state.
 * Mouse events start or extend a stroke through GameplayController, which holds the current color,
 * drawing type, stroke start index and paint stack. PaintCell and CrossoutCell judge a paint or
 * cross by comparing the target MyColor with the controller's CurrentColor and NormalColor, count
 * mistakes or finished cells, and then call CheckGrid. WasBlocked remembers which palette colors
 * blocked the cell, so CheckColorBlock can block it again when such a color is reselected.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

namespace MelsaVo
{
    public class Cell : MonoBehaviour
    {
        /// <summary>
        /// Finish disables it, and after that the cell receives no more mouse callbacks.
        /// </summary>
        [SerializeField]
        private Collider2D collider;
        [SerializeField]
        private GameObject colorObject;
        [SerializeField]
        private SpriteRenderer colorImage;
        [SerializeField]
        private GameObject mistakeObject;
        [SerializeField]
        private GameObject selectShadow;
        [SerializeField]
        private GameObject mouseEnterShadow;
        [SerializeField]
        private GameObject blockObject;
        [SerializeField]
        private TextMeshPro myNumber;
        /// <summary>
        /// Grid coordinates stored as floats. Strokes compare x and y exactly with
        /// GameplayController.CurrentIndex, and SelectLines gets them cast to int.
        /// </summary>
        [SerializeField]
        private Vector2 index;
        [SerializeField]
        private bool isPainted;
        /// <summary>
        /// The target color of the cell. A value equal to NormalColor means the cell should end up
        /// blocked rather than colored, as Decide, Pass and Finish show.
        /// </summary>
        [SerializeField]
        private Color myColor = new Color(255f, 255f, 255f);

        [HideInInspector]
        private bool isDrawing;
        /// <summary>
        /// Set when the cell is crossed, wrongly painted or finished. OnMouseOver ignores clicks on
        /// a blocked cell, and PaintCell and CrossoutCell leave such a cell as it is.
        /// </summary>
        [HideInInspector]
        private bool isBlock;
        /// <summary>
        /// Holds one entry per palette color from Initialize. An entry turns true when a cross or a
        /// wrong paint blocks the cell while that color is current.
        /// </summary>
        [HideInInspector]
        private Dictionary<Color, bool> wasBlocked = new Dictionary<Color, bool>();
        /// <summary>
        /// True once the cell has taken its final colored or blocked look. DisableBlockCell uses it
        /// to keep cells of other colors unchanged.
        /// </summary>
        [HideInInspector]
        private bool isReady;

        public Collider2D Collider { get { return collider; } set { collider = value; } }
        public GameObject ColorObject { get { return colorObject; } set { colorObject = value; } }
        public SpriteRenderer ColorImage { get { return colorImage; } set { colorImage = value; } }
        public GameObject MistakeObject { get { return mistakeObject; } set { mistakeObject = value; } }
        public GameObject SelectShadow { get { return selectShadow; } set { selectShadow = value; } }
        public GameObject MouseEnterShadow { get { return mouseEnterShadow; } set { mouseEnterShadow = value; } }
        public GameObject BlockObject { get { return blockObject; } set { blockObject = value; } }
        public TextMeshPro MyNumber { get { return myNumber; } set { myNumber = value; } }
        public Vector2 Index { get { return index; } set { index = value; } }
        public bool IsPainted { get { return isPainted; } set { isPainted = value; } }
        public Color MyColor { get { return myColor; } set { myColor = value; } }
        public bool IsDrawing { get { return isDrawing; } set { isDrawing = value; } }
        public bool IsDone { get { return isDone; } }
        public bool IsBlock { get { return isBlock; } set { isBlock = value; } }
        public Dictionary<Color, bool> WasBlocked { get { return wasBlocked; } set { wasBlocked = value; } }
        public bool IsReady { get { return isReady; } set { isReady = value; } }

        /// <summary>
        /// Compares the shown color with the target, so a correctly colored cell counts as done.
        /// Most actions below skip such a cell when its target is not NormalColor.
        /// </summary>
        private bool isDone { get { return ColorImage.color == MyColor; } }

        /// <summary>
        /// Must run once before any blocking by color. Dictionary.Add throws on a repeated color,
        /// and so does a second call.
        /// </summary>
        public void Initialize(List<Color> colors)
        {
            for (int i = 0; i < colors.Count; i++)
            {
                WasBlocked.Add(colors[i], false);
            }
        }

        private void OnMouseDown()
        {
        }

        /// <summary>
        /// Unity calls this every frame while the pointer is over the collider. The guards below
        /// let through only the frame of a fresh left or right press on an unblocked cell.
        /// </summary>
        private void OnMouseOver()
        {
            if (Game.AnyWindowActive) return;
            if (IsBlock) return;
            if (!Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1)) return;
            if (GameplayController.Instance.DrawingCoroutineActive) return;

            // Outside CrossMode the left button paints and the right button crosses. In CrossMode
            // only a left press starts a stroke, and it crosses.
            if (GameplayController.Instance.CrossMode == false)
            {
                if (GameplayController.Instance.CurrentDrawingType == DrawingType.Paint)
                {
                    // A right press is ignored while the current type is Paint.
                    if (Input.GetMouseButtonDown(1)) return;
                }
                else if (GameplayController.Instance.CurrentDrawingType == DrawingType.Cross)
                {
                    // GetMouseButton is also true on the frame of the press, so while the type is
                    // Cross a left press returns here.
                    if (Input.GetMouseButton(0)) return;
                }

                if (Input.GetMouseButtonDown(0))
                {
                    GameplayController.Instance.CurrentDrawingType = DrawingType.Paint;
                    // The start index fixes the row and column along which OnMouseEnter lets the
                    // stroke extend.
                    GameplayController.Instance.CurrentIndex = Index;
                    GameplayController.Instance.AddToPaintStack(this);
                }
                else if (Input.GetMouseButtonDown(1))
                {
                    GameplayController.Instance.CurrentDrawingType = DrawingType.Cross;
                    GameplayController.Instance.CurrentIndex = Index;
                    GameplayController.Instance.AddToPaintStack(this);
                }
            }
            else
            {
                if (GameplayController.Instance.CurrentDrawingType == DrawingType.Cross)
                {
                    if (Input.GetMouseButton(1)) return;
                }

                if (Input.GetMouseButtonDown(0))
                {
                    GameplayController.Instance.CurrentDrawingType = DrawingType.Cross;
                    GameplayController.Instance.CurrentIndex = Index;
                    GameplayController.Instance.AddToPaintStack(this);
                }
            }
        }

        private void OnMouseUp()
        {
        }

        /// <summary>
        /// Highlights the cell, its hint cells, and its row and column. It then adds the cell to a
        /// running stroke.
        /// </summary>
        private void OnMouseEnter()
        {
            if (Game.AnyWindowActive) return;

            EnableMouseEnterShadow();

            if (GameplayController.Instance.UseHint)
            {
                GameplayController.Instance.SelectActiveHintsCells(this); 
            }

            GameplayController.Instance.SelectLines((int)Index.x, (int)Index.y);

            if (GameplayController.Instance.Drawing == true && GameplayController.Instance.DrawingCoroutineActive == false)
            {
                // Only cells that share a row or column with the start join the stroke. With start
                // (2,5), cells (2,7) and (4,5) join but (3,6) does not.
                if (Index.x == GameplayController.Instance.CurrentIndex.x || Index.y == GameplayController.Instance.CurrentIndex.y)
                {
                    GameplayController.Instance.AddToPaintStack(this);
                }
            }
        }

        private void OnMouseExit()
        {
            if (Game.AnyWindowActive) return;

            DisableMouseEnterShadow();

            if (GameplayController.Instance.UseHint)
            {
                GameplayController.Instance.DeselectActiveHintsCells(this);
            }

            GameplayController.Instance.DeselectLines();
        }

        public void SetNumber(int value, Color color)
        {
            MyNumber.gameObject.SetActive(true);
            MyNumber.text = value.ToString();
            MyNumber.color = color;
        }

        /// <summary>
        /// Blocked cells, and correctly colored cells whose target is not NormalColor, only lose
        /// their number. Any other cell has the paint judged against CurrentColor.
        /// </summary>
        public void PaintCell()
        {
            if (IsBlock)
            {
                MyNumber.gameObject.SetActive(false);
                MyNumber.text = "";
            }
            else if (IsDone && MyColor != GameplayController.Instance.NormalColor)
            {
                MyNumber.gameObject.SetActive(false);
                MyNumber.text = "";
            }
            else
            {
                MyNumber.gameObject.SetActive(false);
                MyNumber.text = "";

                if (MyColor != GameplayController.Instance.CurrentColor)
                {
                    // During the tutorial a wrong paint is dropped without a mistake. The early
                    // return also skips CheckGrid.
                    if (TutorialController.Instance.TutorialIsActive())
                    {
                        return;
                    }

                    GameplayController.Instance.AddMistake();

                    MistakeObject.SetActive(true);
                    MyNumber.gameObject.SetActive(false);
                    MyNumber.text = "";

                    // A wrong paint turns the cell into a blocked one with the mistake marker. It
                    // also records the current color in WasBlocked so that CheckColorBlock can
                    // restore the block later.
                    IsPainted = false;
                    IsBlock = true;

                    WasBlocked[GameplayController.Instance.CurrentColor] = true;

                    // Returning here skips CheckGrid after a mistake.
                    return;
                }
                else
                {
                    // The first correct paint sets the start index and the Drawing flag if no
                    // stroke is running yet.
                    if (!GameplayController.Instance.Drawing)
                    {
                        GameplayController.Instance.CurrentIndex = Index;
                        GameplayController.Instance.Drawing = true;
                    }

                    // A cell off the start's row and column keeps its look. For example, with
                    // start (1,1), cell (3,4) only loses its number, yet CheckGrid still runs.
                    if (Index.x == GameplayController.Instance.CurrentIndex.x || Index.y == GameplayController.Instance.CurrentIndex.y)
                    {
                        BlockObject.SetActive(false);
                        ColorImage.gameObject.SetActive(true);
                        ColorImage.color = GameplayController.Instance.CurrentColor;
                        IsReady = true;
                        IsPainted = true;
                        GameplayController.Instance.IncreaseCellsDone(this);
                    }
                }
                // Пересчитать количество закрашенных ячеек.
                GameplayController.Instance.CheckGrid();
            }
        }

        /// <summary>
        /// Crossing a cell whose target is CurrentColor counts as a mistake, yet the cell is shown
        /// colored and is not counted done. Crossing any other cell blocks it, records the color
        /// and counts the cell done.
        /// </summary>
        public void CrossoutCell()
        {
            if (IsBlock)
            {
                MyNumber.gameObject.SetActive(false);
                MyNumber.text = "";
            }
            else if (IsDone && MyColor != GameplayController.Instance.NormalColor)
            {
                MyNumber.gameObject.SetActive(false);
                MyNumber.text = "";
            }
            else
            {
                MyNumber.gameObject.SetActive(false);
                MyNumber.text = "";

                if (MyColor == GameplayController.Instance.CurrentColor)
                {
                    // During the tutorial the mistaken cross is dropped and CheckGrid is skipped.
                    if (TutorialController.Instance.TutorialIsActive())
                    {
                        return;
                    }

                    GameplayController.Instance.AddMistake();

                    BlockObject.SetActive(false);
                    ColorObject.SetActive(true);
                    ColorImage.color = GameplayController.Instance.CurrentColor;
                    IsReady = true;
                    IsPainted = true;
                }
                else
                {
                    BlockObject.SetActive(true);
                    ColorObject.SetActive(false);
                    ColorImage.color = GameplayController.Instance.NormalColor;
                    IsPainted = false;
                    IsBlock = true;

                    WasBlocked[GameplayController.Instance.CurrentColor] = true;

                    GameplayController.Instance.IncreaseCellsDone(this);
                }
                // Пересчитать количество закрашенных ячеек.
                GameplayController.Instance.CheckGrid();
            }
        }

        /// <summary>
        /// When enableMistacke is false, the mistake marker is hidden as well. Correctly colored
        /// cells whose target is not NormalColor keep their color, and other cells lose the color
        /// image.
        /// </summary>
        public void CleanCell(bool enableMistacke)
        {
            if (IsDone && MyColor != GameplayController.Instance.NormalColor)
            {
                MyNumber.gameObject.SetActive(false);
                MyNumber.text = "";
                if (!enableMistacke) MistakeObject.SetActive(false);
                IsDrawing = false;
            }
            else
            {
                MyNumber.gameObject.SetActive(false);
                MyNumber.text = "";
                if (!enableMistacke) MistakeObject.SetActive(false);
                IsDrawing = false;

                ColorImage.gameObject.SetActive(false);

                // A cell whose target is the current color is also unblocked so it can be painted
                // again.
                if (MyColor == GameplayController.Instance.CurrentColor)
                {
                    BlockObject.SetActive(false);
                }
            }
        }

        public void EnableSelectShadow()
        {
            SelectShadow.SetActive(true);
        }

        public void DisableSelectShadow()
        {
            SelectShadow.SetActive(false);
        }

        public void EnableMouseEnterShadow()
        {
            MouseEnterShadow.SetActive(true);
        }

        public void DisableMouseEnterShadow()
        {
            MouseEnterShadow.SetActive(false);
        }

        public void EnableBlockCell()
        {
            if (IsDone && MyColor != GameplayController.Instance.NormalColor)
            {
                return;
            }

            MyNumber.gameObject.SetActive(false);
            MyNumber.text = "";

            BlockObject.SetActive(true);
            IsPainted = false;
            IsBlock = true;
        }

        public void DisableBlockCell()
        {
            // A ready cell whose target differs from the current color stays as it is, so finished
            // cells of other colors keep their look.
            if (IsReady && MyColor != GameplayController.Instance.CurrentColor)
            {
                return;
            }

            MyNumber.gameObject.SetActive(false);
            MyNumber.text = "";

            MistakeObject.SetActive(false);
            BlockObject.SetActive(false);
            IsPainted = false;
            IsBlock = false;
        }

        /// <summary>
        /// A color not passed to Initialize makes the lookup throw KeyNotFoundException. The empty
        /// catch turns that into no action.
        /// </summary>
        public void CheckColorBlock()
        {
            try
            {
                if (WasBlocked[GameplayController.Instance.CurrentColor])
                {

                    EnableBlockCell();
                }
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Shows the answer for this cell, then rechecks the grid: blocked if the target is
        /// NormalColor, otherwise the target color. It does not count the cell done.
        /// </summary>
        public void Decide() {
            if (myColor == GameplayController.Instance.NormalColor) {
                blockObject.SetActive(true);
                colorImage.color = GameplayController.Instance.NormalColor;
                isReady = true;
            } else {
                blockObject.SetActive(false);
                colorImage.gameObject.SetActive(true);
                colorImage.color = myColor;
                isReady = true;
            }
            GameplayController.Instance.CheckGrid();
        }

        /// <summary>
        /// Applies the right action for the current color: paint when the target matches, cross
        /// otherwise. Because of that choice, neither PaintCell nor CrossoutCell takes its mistake
        /// branch.
        /// </summary>
        public void Hint() {
            if (MyColor == GameplayController.Instance.CurrentColor) {
                PaintCell();
            } else {
                CrossoutCell();
            }
        }

        /// <summary>
        /// Works like Decide, but it sets the painted and block flags and counts the cell done
        /// instead of calling CheckGrid.
        /// </summary>
        public void Pass()
        {
            if (myColor != GameplayController.Instance.NormalColor)
            {
                BlockObject.SetActive(false);
                colorImage.gameObject.SetActive(true);
                colorImage.color = myColor;
                isReady = true;
                isPainted = true;

                GameplayController.Instance.IncreaseCellsDone(this);
            }
            else
            {
                blockObject.SetActive(true);
                colorObject.SetActive(false);
                colorImage.color = GameplayController.Instance.NormalColor;
                isPainted = false;
                isBlock = true;

                GameplayController.Instance.IncreaseCellsDone(this);
            }
        }

        /// <summary>
        /// Locks the cell for good. It removes the collider and the cross, flags the cell blocked,
        /// and hides it entirely when its target is NormalColor.
        /// </summary>
        public void Finish()
        {
            collider.enabled = false;
            blockObject.SetActive(false);
            isPainted = false;
            isBlock = true;

            if (myColor == GameplayController.Instance.NormalColor)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
