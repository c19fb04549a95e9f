/*
 * Runs one colour-clue puzzle level: it loads a level grid from JSON, builds the cells, the
 * run-length clue numbers for each colour along the top and left, the block borders and panels,
 * and the colour buttons. During play, AddToPaintStack and RemoveFromPaintStack keep a straight
 * run of cells that DrawingStack paints or crosses out once Update sees a mouse button released.
 * CheckGrid compares the current colour's clues with their Done state to move on to the next
 * colour or finish the level. Other components reach this controller and its shared state, such as
 * Cells, CurrentColor and CurrentIndex, through the static Instance set in Awake. Coins, hint
 * cooldown bonuses and mistakes are tracked per level and written to the player's data on game
 * over, on finish or through ApplyCoinsState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelsaVo
{
	/// <summary>
	/// Holds the whole level state in fields exposed through pass-through properties;
	/// CurrentDrawingType and CurrencyOnLevel are the only properties whose setters do more than
	/// store the value.
	/// </summary>
	public class GameplayController : MonoBehaviour 
	{		
		/// <summary>
		/// Each Awake overwrites this, so if several instances exist, the one that woke last is the
		/// one other components reach.
		/// </summary>
		private static GameplayController instance;

		[Header("Coins Settings")]
		[Space]
		private int coinsNumberInLevel;
		[Space()]
		private GameObject coinsPrefab;
		[Header("Create Settings")]
		[SerializeField]
		private GameObject gridMainObject;
		[SerializeField]
		private GameObject guiPanelObject;
		[SerializeField]
		private GameObject windowsObject;
		[SerializeField]
		private RectTransform blackPanel;

		[SerializeField, Space()]
		private GameObject cellPrefab;
		[SerializeField]
		private GameObject cellParent;
		[SerializeField, Space()]
		private GameObject numberPrefab;
		[SerializeField]
		private GameObject numberParentLeft;
		[SerializeField]
		private GameObject numberParentUp;
		[SerializeField, Space()]
		private GameObject leftUpAngleBorderPrefab;
		[SerializeField]
		private GameObject leftDownAngleBorderPrefab;
		[SerializeField]
		private GameObject rightUpAngleBorderPrefab;
		[SerializeField]
		private GameObject rightDownAngleBorderPrefab;
		[SerializeField]
		private GameObject leftBorderPrefab;
		[SerializeField]
		private GameObject rightBorderPrefab;
		[SerializeField]
		private GameObject upBorderPrefab;
		[SerializeField]
		private GameObject downBorderPrefab;
		[SerializeField]
		private GameObject bordersParent;
		[SerializeField, Space()]
		private GameObject numbersPanelUpPrefab;
		[SerializeField]
		private GameObject numbersPanelLeftPrefab;
		[SerializeField]
		private GameObject numbersPanelsParent;
		[SerializeField, Space()]
		private List<GameObject> selectUpPanels = new List<GameObject>();
		[SerializeField]
		private List<GameObject> selectLeftPanels = new List<GameObject>();
		[SerializeField, Space()]
		private Vector2 cellSize;
		[SerializeField, Space()]
		private Vector2 borderSize;
		/// <summary>
		/// CalculateSettings overwrites this with the centre of the top-left cell, computed from
		/// the grid's current size.
		/// </summary>
		[SerializeField, Space()]
		private Vector2 startPosition;
		[SerializeField, Space()]
		private Vector2 startNumbersUpPanelPosition;
		[SerializeField]
		private Vector2 numbersUpPanelStep;
		[SerializeField]
		private Vector3 offsetLeftUpPanelPosition;
		[SerializeField]
		private Vector3 offsetRightUpPanelPosition;
		[SerializeField]
		private Vector3 offsetMidUpPanelPosition;
		[SerializeField, Space()]
		private Vector2 startNumbersLeftPanelPosition;
		[SerializeField]
		private Vector2 numbersLeftPanelStep;
		[SerializeField, Space()]
		private GameObject modeChangerObject;

		[SerializeField, Space()]
		private GameObject bonusObjectPrefab;
		[SerializeField]
		private GameObject bonusObjectParent;

		[SerializeField, Space()]
		private GameObject animationTextObjectPrefab;
		[SerializeField]
		private GameObject animationTextObjectParent;

		[SerializeField, Space()]
		private GameObject levelCompleteWindow;
		[SerializeField]
		private GameObject gameoverWindowObject;

		[SerializeField, Space()]
		private GameObject darkGridBack;
		/// <summary>
		/// Set per grid size in CalculateSettings; RequestFinish moves the grid here at the end of
		/// the level.
		/// </summary>
		[SerializeField, Space()]
		private Vector3 finishPosition;
		[SerializeField]
		private Vector3 finishSize;
		[SerializeField, Space()]
		private Finish finis;

		#region параметры 

		[Space, Header("Cells")]
		[HideInInspector]
		private List<List<Cell>> cells = new List<List<Cell>>();
		[SerializeField, Space()]
		private List<ColorButton> colorButtons;

		#endregion

		#region параметры 

		[HideInInspector]
		private List<ColorNumbers> colorsNumbersLeft = new List<ColorNumbers>();
		[HideInInspector]
		private List<ColorNumbers> colorsNumbersUp = new List<ColorNumbers>();
		/// <summary>
		/// Flat list of every Number created, for both sides and all colours.
		/// </summary>
		[HideInInspector]
		private List<Number> numbers = new List<Number>();

		#endregion

		#region параметры 

		[Header("Level Parameters")]
		[SerializeField]
		private List<Sprite> cellTextures;
		/// <summary>
		/// Copied from the level data in LoadLevel; every loop over Cells uses it as the outer
		/// (row) bound.
		/// </summary>
		[SerializeField]
		private int linesCount;
		[SerializeField]
		private int colomnsCount;
		/// <summary>
		/// True while a run is being dragged; Update handles release and cancel only while it is
		/// set.
		/// </summary>
		[SerializeField]
		private bool drawing;
		/// <summary>
		/// Colour of an empty cell; a cell whose level colour equals it gets no clue and no colour
		/// button, and it is not counted in NumAvailableCells.
		/// </summary>
		[SerializeField]
		private Color normalColor;
		[SerializeField]
		private Color currentColor;
		[HideInInspector]
		private List<Color> currentColors = new List<Color>();
		/// <summary>
		/// Cell (line, column) where the current drag started; AddToPaintStack draws from here to
		/// the cell being entered.
		/// </summary>
		[SerializeField]
		private Vector2 currentIndex;
		/// <summary>
		/// Stored by SelectLines so that DeselectLines clears the same row and column.
		/// </summary>
		[SerializeField]
		private Vector2 lastSelectIndex;
		[SerializeField]
		private DrawingType currentDrawingType;
		/// <summary>
		/// While true, the CurrentDrawingType setter turns every assignment into Cross.
		/// </summary>
		[SerializeField]
		private bool crossMode;
		[HideInInspector]
		private List<Cell> cellsMustPainted = new List<Cell>();
		[HideInInspector]
		private bool drawingCoroutineActive;
		/// <summary>
		/// Running count of correct cells; IncreaseCellsDone uses it to space out coin and hint
		/// bonuses.
		/// </summary>
		[SerializeField]
		private int cellsDone;
		/// <summary>
		/// Cells filled in a row without a mistake; AddMistake resets it, and once it passes 12 it
		/// triggers the floating text.
		/// </summary>
		[SerializeField]
		private int cellCombo;

		/// <summary>
		/// Marks an armed hint: the next cell passed to AddToPaintStack is revealed along with its
		/// four neighbours instead of starting a paint run.
		/// </summary>
		[SerializeField]
		private bool useHint;
		/// <summary>
		/// Cell whose neighbours currently carry the hover shadow; DeselectActiveHintsCells clears
		/// it.
		/// </summary>
		private Cell lastCellEnter;
		[HideInInspector]
		private Hint currentHint;
		[SerializeField]
		private List<Hint> hints;

		/// <summary>
		/// Also sets the star rating in FinishLevel: 0 gives 3 stars, 1 gives 2, and more gives 1.
		/// </summary>
		[SerializeField]
		private int mistakesCount;
		[SerializeField]
		private List<Mistake> mistakes;
		/// <summary>
		/// FinishLevel waits until this list is empty before it ends the level.
		/// </summary>
		private List<GameObject> moveCoinsObjects = new List<GameObject>();

		[SerializeField]
		private bool showBackground;
		/// <summary>
		/// Set by FinishLevel; once it is true, PassLevel does nothing.
		/// </summary>
		[SerializeField]
		private bool isFinish;

		/// <summary>
		/// Count of non-empty cells, taken in BuildLevel; it is the divisor in the coin spacing
		/// formula in IncreaseCellsDone.
		/// </summary>
		private int numAvailableCells;

		#endregion

		#region Currency Data

		[Space, Header("Currency Data")]
		[SerializeField]
		private int currencyOnLevel;
		[SerializeField]
		private bool coinsAvailableObtaining;
		/// <summary>
		/// Coins still to drop in this level; saved to the player's data, and LoadLevel reuses a
		/// saved non-zero value.
		/// </summary>
		[SerializeField]
		private int currentNumberСoinsToСollect;
		[SerializeField]
		private TextMeshProUGUI currencyOnLevelText;
		[SerializeField]
		private int currencyAmount;
		/// <summary>
		/// Full coin quota for a level, and also the numerator of the coin spacing formula.
		/// </summary>
		[SerializeField]
		private int numberCoinsPerLevel;
		[SerializeField]
		private GameObject showBackgroundText;

		#endregion

		#region Properties

		/// <summary>
		/// Static access point; it holds a value only after this object's Awake has run.
		/// </summary>
		public static GameplayController Instance
		{
			get
			{
				return instance;
			}
			set
			{
				instance = value;
			}
		}

		public int CoinsNumberInLevel
        {
			get
            {
				return coinsNumberInLevel;
            }
			set
            {
				coinsNumberInLevel = value;
            }
        }

		public GameObject CoinsPrefab
		{
			get
            {
				return coinsPrefab;
            }
			set
            {
				coinsPrefab = value;
            }
		}

		public GameObject GridMainObject
        {
			get
            {
				return gridMainObject;
            }
			set
            {
				gridMainObject = value;
            }
        }

		public GameObject GuiPanelObject
		{
			get
            {
				return guiPanelObject;
            }
			set
            {
				guiPanelObject = value;
            }
		}

		public GameObject WindowsObject
		{
			get
			{
				return windowsObject;
			}
			set
			{
				windowsObject = value;
			}
		}

		private RectTransform BlackPanel
        {
			get
            {
				return blackPanel;
            }
			set
            {
				blackPanel = value;
            }
        }

		public GameObject CellPrefab
        {
			get
            {
				return cellPrefab;
            }
			set
            {
				cellPrefab = value;
            }
        }

		public GameObject CellParent
        {
			get
            {
				return cellParent;
            }
			set
            {
				cellParent = value;
            }
        }

		public GameObject NumberPrefab
		{
			get
			{
				return numberPrefab;
			}
			set
			{
				numberPrefab = value;
			}
		}

		public GameObject NumberParentLeft
		{
			get
			{
				return numberParentLeft;
			}
			set
			{
				numberParentLeft = value;
			}
		}

		public GameObject NumberParentUp
		{
			get
			{
				return numberParentUp;
			}
			set
			{
				numberParentUp = value;
			}
		}

		public GameObject LeftUpAngleBorderPrefab
        {
			get
            {
				return leftUpAngleBorderPrefab;
            }
			set
            {
				leftUpAngleBorderPrefab = value;
            }
        }

		public GameObject LeftDownAngleBorderPrefab
        {
			get
            {
				return leftDownAngleBorderPrefab;
            }
			set
            {
				leftDownAngleBorderPrefab = value;
            }
        }

		public GameObject RightUpAngleBorderPrefab
        {
			get
            {
				return rightUpAngleBorderPrefab;
            }
			set
            {
				rightUpAngleBorderPrefab = value;
            }
        }

		public GameObject RightDownAngleBorderPrefab
        {
			get
            {
				return rightDownAngleBorderPrefab;
            }
			set
            {
				rightDownAngleBorderPrefab = value;
            }
        }

		public GameObject LeftBorderPrefab
        {
			get
            {
				return leftBorderPrefab;
            }
			set
            {
				leftBorderPrefab = value;
            }
        }

		public GameObject RightBorderPrefab
        {
			get
            {
				return rightBorderPrefab;
            }
			set
            {
				rightBorderPrefab = value;
            }
        }

		public GameObject UpBorderPrefab
        {
			get
            {
				return upBorderPrefab;
            }
			set
            {
				upBorderPrefab = value;
            }
        }

		public GameObject DownBorderPrefab
        {
			get
            {
				return downBorderPrefab;
            }
			set
            {
				downBorderPrefab = value;
            }
        }

		public GameObject BordersParent
        {
			get
            {
				return bordersParent;
            }
			set
            {
				bordersParent = value;
            }
        }

		public GameObject NumbersPanelUpPrefab
        {
			get
            {
				return numbersPanelUpPrefab;
            }
			set
            {
				numbersPanelUpPrefab = value;
            }
        }

		public GameObject NumbersPanelLeftPrefab
        {
			get
            {
				return numbersPanelLeftPrefab;
            }
			set
            {
				numbersPanelLeftPrefab = value;
            }
        }

		public GameObject NumbersPanelsParent
        {
			get
            {
				return numbersPanelsParent;
            }
			set
            {
				numbersPanelsParent = value;
            }
        }

		public List<GameObject> SelectUpPanels
        {
			get
            {
				return selectUpPanels;
            }
			set
            {
				selectUpPanels = value;
            }
        }

		public List<GameObject> SelectLeftPanels
        {
			get
            {
				return selectLeftPanels;
            }
			set
            {
				selectLeftPanels = value;
            }
        }

		public Vector2 CellSize
        {
			get
            {
				return cellSize;
            }
			set
            {
				cellSize = value;
            }
        }

		public Vector2 BorderSize
        {
			get
            {
				return borderSize;
            }
			set
            {
				borderSize = value;
            }
        }

		public Vector2 StartPosition
		{
			get
            {
				return startPosition;
            }
			set
            {
				startPosition = value;
            }
		}

		public Vector2 StartNumbersUpPanelPosition
        {
			get
            {
				return startNumbersUpPanelPosition;
            }
			set
            {
				startNumbersUpPanelPosition = value;
            }
        }

		public Vector2 NumbersUpPanelStep
        {
			get
            {
				return numbersUpPanelStep;
            }
			set
            {
				numbersUpPanelStep = value;
            }
        }

		public Vector3 OffsetLeftUpPanelPosition
        {
			get
            {
				return offsetLeftUpPanelPosition;
            }
			set
            {
				offsetLeftUpPanelPosition = value;
            }
        }

		public Vector3 OffsetRightUpPanelPosition
        {
			get
            {
				return offsetRightUpPanelPosition;
            }
			set
            {
				offsetRightUpPanelPosition = value;
            }
        }

		public Vector3 OffsetMidUpPanelPosition
        {
			get
            {
				return offsetMidUpPanelPosition;
            }
			set
            {
				offsetMidUpPanelPosition = value;
            }
        }

		public Vector2 StartNumbersLeftPanelPosition
        {
			get
            {
				return startNumbersLeftPanelPosition;
            }
			set
            {
				startNumbersLeftPanelPosition = value;
            }
        }

		public Vector2 NumbersLeftPanelStep
        {
			get
            {
				return numbersLeftPanelStep;
            }
			set
            {
				numbersLeftPanelStep = value;
            }
        }

		public GameObject ModeChangerObject
        {
			get
            {
				return modeChangerObject;
            }
			set
            {
				modeChangerObject = value;
            }
        }

		public GameObject BonusObjectPrefab
        {
			get
            {
				return bonusObjectPrefab;
            }
			set
            {
				bonusObjectPrefab = value;
            }
        }

		public GameObject BonusObjectParent
        {
			get
            {
				return bonusObjectParent;
            }
			set
            {
				bonusObjectParent = value;
            }
        }

		public GameObject AnimationTextObjectPrefab
        {
			get
            {
				return animationTextObjectPrefab;
            }
			set
            {
				animationTextObjectPrefab = value;
            }
        }

		public GameObject AnimationTextObjectParent
        {
			get
            {
				return animationTextObjectParent;
            }
			set
            {
				animationTextObjectParent = value;
            }
        }

		public GameObject LevelCompleteWindow
		{
			get
			{
				return levelCompleteWindow;
			}
			set
			{
				levelCompleteWindow = value;
			}
		}

		public GameObject GameoverWindowObject
        {
			get
            {
				return gameoverWindowObject;
            }
			set
            {
				gameoverWindowObject = value;
            }
        }

		public GameObject DarkGridBack
        {
			get
            {
				return darkGridBack;
            }
			set
            {
				darkGridBack = value;
            }
        }

		public Vector3 FinishPosition
        {
			get
            {
				return finishPosition;
            }
			set
            {
				finishPosition = value;
            }
        }

		public Vector3 FinishSize
        {
			get
            {
				return finishSize;
            }
			set
            {
				finishSize = value;
            }
        }

		public Finish Finish
        {
			get
            {
				return finis;
            }
			set
            {
				finis = value;
            }
        }

		public List<List<Cell>> Cells
        {
			get
            {
				return cells;
            }
			set
            {
				cells = value;
            }
        }

		public List<ColorButton> ColorButtons
        {
			get
            {
				return colorButtons;
            }
			set
            {
				colorButtons = value;
            }
        }

		public List<ColorNumbers> ColorsNumbersLeft
        {
			get
            {
				return colorsNumbersLeft;
            }
			set
            {
				colorsNumbersLeft = value;
            }
        }

		public List<ColorNumbers> ColorsNumbersUp
        {
			get
            {
				return colorsNumbersUp;
            }
			set
            {
				colorsNumbersUp = value;
            }
        }

		public List<Number> Numbers
        {
			get
            {
				return numbers;
            }
			set
            {
				numbers = value;
            }
        }

		public List<Sprite> CellTextures
		{
			get
            {
				return cellTextures;
            }
			set
            {
				cellTextures = value;
            }
		}

		public int LinesCount
        {
			get
            {
				return linesCount;
            }
			set
            {
				linesCount = value;
            }
        }

		public int ColomnsCount
        {
			get
            {
				return colomnsCount;
            }
			set
            {
				colomnsCount = value;
            }
        }

		public bool Drawing
        {
			get
            {
				return drawing;
            }
			set
            {
				drawing = value;
            }
        }

		public List<Color> CurrentColors
        {
			get
            {
				return currentColors;
            }
			set
            {
				currentColors = value;
            }
        }

		public Color NormalColor
        {
			get
            {
				return normalColor;
            }
			set
            {
				normalColor = value;
            }
        }

		public Color CurrentColor
        {
			get
            {
				return currentColor;
            }
			set
            {
				currentColor = value;
            }
        }

		public Vector2 CurrentIndex
        {
			get
            {
				return currentIndex;
            }
			set
            {
				currentIndex = value;
            }
        }

		public Vector2 LastSelectIndex
        {
			get
            {
				return lastSelectIndex;
            }
			set
            {
				lastSelectIndex = value;
            }
        }

		public DrawingType CurrentDrawingType
        {
			get
            {
				return currentDrawingType;
            }
			set
            {
				currentDrawingType = value;
				// While CrossMode is on, even None is stored as Cross, so code that needs None
				// (LoadLevel, EnableCrossMode) turns CrossMode off first. DrawingStack and
				// CancelDrawing therefore leave Cross in place while cross mode stays on.
				if (CrossMode == true)
				{
					currentDrawingType = DrawingType.Cross;
				}
			}
		}

		public bool CrossMode
		{
			get
			{
				return crossMode;
			}
			set
			{
				crossMode = value;
			}
		}

		public List<Cell> CellsMustPainted
        {
			get
            {
				return cellsMustPainted;
            }
			set
            {
				cellsMustPainted = value;
            }
        }

		public bool DrawingCoroutineActive
        {
			get
            {
				return drawingCoroutineActive;
            }
			set
            {
				drawingCoroutineActive = value;
            }
        }

		public int CellsDone
        {
			get
            {
				return cellsDone;
            }
			set
            {
				cellsDone = value;
            }
        }

		public int CellCombo
        {
			get
            {
				return cellCombo;
            }
			set
            {
				cellCombo = value;
            }
        }

		public bool UseHint
		{
			get
			{
				return useHint;
			}
			set
			{
				useHint = value;
			}
		}

		public Cell LastCellEnter
        {
			get
            {
				return lastCellEnter;
            }
			set
            {
				lastCellEnter = value;
            }
        }

		public Hint CurrentHint
        {
			get
            {
				return currentHint;
            }
			set
            {
				currentHint = value;
            }
        }

		public List<Hint> Hints
        {
			get
            {
				return hints;
            }
			set
            {
				hints = value;
            }
        }

		public int MistakesCount
        {
			get
            {
				return mistakesCount;
            }
			set
            {
				mistakesCount = value;
            }
        }

		public List<Mistake> Mistakes
        {
			get
            {
				return mistakes;
            }
			set
            {
				mistakes = value;
            }
        }

		public bool ShowBackground
        {
			get
            {
				return showBackground;
            }
			set
            {
				showBackground = value;
            }
        }

		public bool IsFinish
		{
			get
			{
				return isFinish;
			}
			set
			{
				isFinish = value;
			}
		}

		public int NumAvailableCells
        {
			get
            {
				return numAvailableCells;
            }
			set
            {
				numAvailableCells = value;
            }
        }
		
		public int CurrencyOnLevel
        {
			get
            {
				return currencyOnLevel;
            }
			set
			{
				currencyOnLevel = value;
				// Each write also refreshes the level coin label, with a TextMeshPro sprite tag in
				// front of the number, so currencyOnLevelText must be assigned before the first
				// write; the += in CreateBonus goes through this setter.
				CurrencyOnLevelText.text = "<sprite=\"Coin Icon\" index=0>" + currencyOnLevel.ToString();
			}
        }
		public bool CoinsAvailableObtaining
        {
			get
            {
				return coinsAvailableObtaining;
            }
			set
            {
				coinsAvailableObtaining = value;
            }
        }
		public int CurrentNumberСoinsToСollect
        {
			get
            {
				return currentNumberСoinsToСollect;
            }
			set
            {
				currentNumberСoinsToСollect = value;
            }
        }
		public TextMeshProUGUI CurrencyOnLevelText
        {
			get
            {
				return currencyOnLevelText;
            }
			set
            {
				currencyOnLevelText = value;
            }
        }
		public int CurrencyAmount
        {
			get
            {
				return currencyAmount;
            }
			set
            {
				currencyAmount = value;
            }
        }
		public int NumberCoinsPerLevel
        {
			get
            {
				return numberCoinsPerLevel;
            }
			set
            {
				numberCoinsPerLevel = value;
            }
        }
		public GameObject ShowBackgroundText
        {
			get
            {
				return showBackgroundText;
            }
			set
            {
				showBackgroundText = value;
            }
        }

		public List<GameObject> MoveCoinsObjects
        {
			get
            {
				return moveCoinsObjects;
            }
			set
            {
				moveCoinsObjects = value;
            }
        }

        #endregion

        void Awake () 
		{
			// Awake runs before any Start, so other components can read Instance in their own
			// Start.
			Instance = this;
		}

        void Start()
		{
			// The alpha of 255f is the same one LoadLevel gives level colours, so comparing a
			// level colour with NormalColor depends only on r, g and b.
			NormalColor = new Color(255f, 255f, 255f, 255f);
			// LoadLevel builds the whole grid synchronously, so the grid exists by the time
			// DialogsController.Instance.Initialize runs.
			LoadLevel();
			DialogsController.Instance.Initialize();
        }

		void Update () 
		{
			// While a run is being dragged, releasing either button commits it, and pressing the
			// other button cancels it.
			if (Drawing == true)
			{
				if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
				{
					if (DrawingCoroutineActive == false)
					{
						// The guard keeps a second release from starting another DrawingStack over
						// the same stack.
						StartCoroutine(DrawingStack());
					}
					// Returning here also skips the hint and background checks for this frame.
					return;
				}

				if (CrossMode == false)
				{
					// Outside cross mode, the cancel button is the one not used for the current
					// drawing type: the right button cancels a paint run and the left button
					// cancels a cross run.
					if (CurrentDrawingType == DrawingType.Paint)
					{
						if (Input.GetMouseButtonDown(1))
						{
							CancelDrawing();
						}
					}
					else if (CurrentDrawingType == DrawingType.Cross)
					{
						if (Input.GetMouseButtonDown(0))
						{
							CancelDrawing();
						}
					}
				}
				else
				{
					// In cross mode only the right button cancels.
					if (Input.GetMouseButtonDown(1))
					{
						CancelDrawing();
					}
				}
			}

			// A click while a hint is armed and no tutorial is running drops the hint: the
			// neighbour shadows around the last hovered cell are removed and the hint is
			// cancelled.
			if (UseHint == true && !TutorialController.Instance.TutorialIsActive())
			{
				if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
				{
					DeselectActiveHintsCells(LastCellEnter);
					CurrentHint.Cancel();
					return;
				}
			}

			// While the background view is shown, a left press or a right release brings back the
			// grid and panels.
			if (ShowBackground == true)
			{
				if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(1))
				{
					EnableBackground(false);
				}
			}
		}

		/// <summary>
		/// Reads the current world and level from the player data and parses that level's JSON into
		/// DataGridSave. It converts the colours into a line-by-column table and sets up the coin
		/// quota, cursor and hint animations. It then passes the table to BuildLevel.
		/// </summary>
		public void LoadLevel()
		{
			DataGridSave data = new DataGridSave();
			DataContractJsonSerializer json = new DataContractJsonSerializer(typeof(DataGridSave));

			// Lookup order: a zero-padded file under the Resources folder on disk, then an
			// unpadded one, then the built-in TextAsset. For example, world 2, level 3 tries
			// "World 2/03.lvl", then "World 2/3.lvl", then the resource "Levels/World 2/Level 3".
			if(File.Exists(Application.dataPath + "/Resources/Levels/World " + PlayerController.Instance.CurrentPlayerData.CurrentWorld.ToString() + "/0" + PlayerController.Instance.CurrentPlayerData.CurrentLevel.ToString() + ".lvl"))			
			{
				// The file text is turned into ASCII bytes for the serializer, so any non-ASCII
				// character becomes '?'.
				using (MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(File.ReadAllText(Application.dataPath + "/Resources/Levels/World " + PlayerController.Instance.CurrentPlayerData.CurrentWorld.ToString() + "/0" + PlayerController.Instance.CurrentPlayerData.CurrentLevel.ToString() + ".lvl"))))
				{
					data = (DataGridSave)json.ReadObject(stream);
				}
			}
			else if (File.Exists(Application.dataPath + "/Resources/Levels/World " + PlayerController.Instance.CurrentPlayerData.CurrentWorld.ToString() + "/" + PlayerController.Instance.CurrentPlayerData.CurrentLevel.ToString() + ".lvl"))
			{
				using (MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(File.ReadAllText(Application.dataPath + "/Resources/Levels/World " + PlayerController.Instance.CurrentPlayerData.CurrentWorld.ToString() + "/" + PlayerController.Instance.CurrentPlayerData.CurrentLevel.ToString() + ".lvl"))))
				{
					data = (DataGridSave)json.ReadObject(stream);
				}
			}
			else
			{
				// TextAsset.ToString returns the asset's text; if no asset matches, Resources.Load
				// returns null and this call throws.
				using (MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(Resources.Load<TextAsset>("Levels/World " + PlayerController.Instance.CurrentPlayerData.CurrentWorld.ToString() + "/Level " + PlayerController.Instance.CurrentPlayerData.CurrentLevel.ToString()).ToString())))
				{
					data = (DataGridSave)json.ReadObject(stream);
				}
			}

			

			// data.cellsColors must have at least lineCount rows of columnCount entries each,
			// because the loop below indexes it with these counts.
			LinesCount = data.lineCount;
			ColomnsCount = data.columnCount;

			List<List<Color>> colors = new List<List<Color>>();

			for (int i = 0; i < LinesCount; i++)
			{
				List<Color> temp = new List<Color>();
				for (int j = 0; j < ColomnsCount; j++)
				{
					// Alpha is fixed at 255f for every cell so that it matches NormalColor; only
					// r, g and b come from the file.
					Color color = new Color(data.cellsColors[i][j].r, data.cellsColors[i][j].g, data.cellsColors[i][j].b, 255f);
					temp.Add(color);
					// Contains uses Color equality, so CurrentColors ends up with each distinct
					// colour once, in row-major first-seen order, the empty colour included.
					if (!CurrentColors.Contains(color))
					{
						CurrentColors.Add(color);
					}
				}
				colors.Add(temp);
			}

			// A level whose coins were all collected before drops no coins this time.
			coinsAvailableObtaining = CheckAvailabilityCoinsAtLevel();			
			if(coinsAvailableObtaining == true)
            {
				// A saved count of 0 starts the full NumberCoinsPerLevel quota; reaching 0 also
				// marks the level's coins achieved, which keeps that level out of this branch
				// afterwards.
				if(PlayerController.Instance.CurrentPlayerData.NumberСoinsToСollect != 0)
                {
					CurrentNumberСoinsToСollect = PlayerController.Instance.CurrentPlayerData.NumberСoinsToСollect;
				}
				else
                {
					CurrentNumberСoinsToСollect = NumberCoinsPerLevel;
				}
            }
			// CrossMode is cleared before CurrentDrawingType is set, so the setter really stores
			// None.
			CrossMode = false;
			CurrentDrawingType = DrawingType.None;
			if (Options.Instance.EnableGameCursor == true)
            {
				Cursor.SetCursor((Texture2D)Resources.Load("Cursor"), Vector2.zero, CursorMode.Auto);
            }
			for (int i = 0; i < Hints.Count; i++)
			{
				Hints[i].PlayAnimator("HintRec");
            }
			// BuildLevel relies on LinesCount, ColomnsCount and CurrentColors being set above.
			BuildLevel(colors);
		}

		public bool CheckAvailabilityCoinsAtLevel()
        {
			// Levels are numbered globally as LevelsInWorldCount * (world - 1) + level; with 20
			// levels per world, world 2 level 3 is level 23.
			if(PlayerController.Instance.GetAchievedCoinsState(Game.LevelsInWorldCount * (PlayerController.Instance.CurrentPlayerData.CurrentWorld - 1) + PlayerController.Instance.CurrentPlayerData.CurrentLevel).Achieved == true)
            {
				return false;
            }
			return true;
		}

		public void CalculateSettings()
        {
			float size = 1;
			Vector3 gridOffset = new Vector3(0, 0, 0);
			// Layout presets are keyed by "lines x columns". For any other size the scale stays 1
			// and the offset zero, and FinishPosition and FinishSize keep their previous values.
			switch(LinesCount.ToString() + "x" + ColomnsCount.ToString())
            {
				case "10x10":
					size = 0.95f;
					gridOffset = new Vector3(0, -105f);
					FinishPosition = new Vector3(0, 165, 0);
					FinishSize = new Vector3(0.2f, 0.2f, 0.2f);
					break;
				case "10x15":
					size = 0.95f;
					gridOffset = new Vector3(-5, -100);
					FinishPosition = new Vector3(0, 165, 0);
					FinishSize = new Vector3(0.2f, 0.2f, 0.2f);
					break;
				case "10x20":
					size = 0.80f;
					gridOffset = new Vector3(-50, -100);
					FinishPosition = new Vector3(0, 165, 0);
					FinishSize = new Vector3(0.16f, 0.16f, 0.16f);
					break;
				case "15x10":
					size = 0.72f;
					gridOffset = new Vector3(0, -75);
					FinishPosition = new Vector3(0, 165, 0);
					FinishSize = new Vector3(0.13f, 0.13f, 0.13f);
					break;
				case "15x15":
					size = 0.72f;
					gridOffset = new Vector3(0, -75);
					FinishPosition = new Vector3(0, 165, 0);
					FinishSize = new Vector3(0.13f, 0.13f, 0.13f);
					break;
				case "15x20":
					size = 0.72f;
					gridOffset = new Vector3(-50, -75);
					FinishPosition = new Vector3(0, 165, 0);
					FinishSize = new Vector3(0.13f, 0.13f, 0.13f);
					break;
			}

			GridMainObject.transform.localScale = new Vector3(size, size, size);
			GridMainObject.transform.localPosition = gridOffset;

			BlackPanel.gameObject.SetActive(true);
			// Width is 50 per column plus 2 for each gap line, counting one per started block of
			// five plus one more. For 15 columns that is 750 + (3 + 1) * 2 = 758; the height
			// follows the same rule for lines.
			BlackPanel.sizeDelta = new Vector2(ColomnsCount * 5 * 10 + (ColomnsCount/5 + 1) * 2, LinesCount * 5 * 10 + (LinesCount/5 + 1) * 2);
			BlackPanel.anchoredPosition = new Vector3(BlackPanel.sizeDelta.x / 2, -1f * (BlackPanel.sizeDelta.y / 2));

			// startPosition becomes the centre of the top-left cell, measured from the grid's
			// current sizeDelta, which BuildLevel only sets after the cells are placed.
			startPosition = new Vector2(-1 * (GridMainObject.GetComponent<RectTransform>().sizeDelta.x / 2 - CellSize.x / 2), GridMainObject.GetComponent<RectTransform>().sizeDelta.y / 2 - CellSize.y / 2);
		}

		/// <summary>
		/// Lays out the cells row by row from startPosition, then builds clues, panels, borders and
		/// colour buttons. All of those read Cells, so the cell loop has to run first.
		/// </summary>
		public void BuildLevel(List<List<Color>> colors)
		{
			CalculateSettings();
			Vector2 tempPosition = startPosition;
			for (int i = 0; i < LinesCount; i++)
			{
				List<Cell> tempCells = new List<Cell>();
				// Before every fifth row and column an offset of 2 divided by the grid's scale is
				// added. At scale 0.95 each offset is about 2.105 local units: rows 0 to 4 get one
				// offset and rows 5 to 9 get two.
				if (i % 5 == 0)
				{
					tempPosition = new Vector2(tempPosition.x, tempPosition.y - 2f / GridMainObject.transform.localScale.y);
				}
				for (int j = 0; j < ColomnsCount; j++)
				{
					if (j % 5 == 0)
					{
						tempPosition = new Vector2(tempPosition.x + 2f / GridMainObject.transform.localScale.x, tempPosition.y);
					}

					// The cell position combines the accumulated offsets with i and j steps of
					// CellSize, shifted by -1 on both axes.
					tempCells.Add(CreateCell(new Vector2(tempPosition.x + CellSize.x * j - 1, tempPosition.y - CellSize.y * i - 1), i, j, colors[i][j]));

					// Only non-empty cells count toward NumAvailableCells, which sets the coin
					// spacing.
					if(colors[i][j] != NormalColor)
                    {
						NumAvailableCells++;
					}
				}
				// x goes back to the start at each row end while y keeps its accumulated offsets,
				// so the column offsets are added again in every row.
				tempPosition = new Vector2(startPosition.x, tempPosition.y);
				cells.Add(tempCells);
			}

			CreateNumbers();
			CreateNumbersPanels();
			CreateBorder();
			CreateColorButttons();
			// Width is 50 per column and height 50 per line; the added 5 * (LinesCount % 5) is
			// zero for every preset size, since they are all multiples of 5.
			GridMainObject.GetComponent<RectTransform>().sizeDelta = new Vector2(ColomnsCount * 50 + 5 * (LinesCount % 5), LinesCount * 50 + 5 * (LinesCount % 5));
		}

		/// <summary>
		/// Instantiates a cell under cellParent and scales it to CellSize. It gives the cell its
		/// (line, column) index and target colour, while the cell shows the empty colour and the
		/// texture chosen in Options.
		/// </summary>
		public Cell CreateCell(Vector2 value, int i, int j, Color color)
		{
			GameObject temp = Instantiate(cellPrefab);
			temp.transform.SetParent(cellParent.transform);
			temp.transform.localPosition = value;
			temp.transform.localScale = new Vector3(CellSize.x, CellSize.y, 1);
			Cell tempCell = temp.gameObject.GetComponent<Cell>();
			tempCell.Index = new Vector2(i, j);
			tempCell.ColorImage.color = NormalColor;
			tempCell.ColorImage.sprite = CellTextures[Options.Instance.TextureSelect];
			tempCell.MyColor = color;
			// Receives the list built in LoadLevel, which still holds the empty colour;
			// CreateColorButttons assigns a new list to the field later.
			tempCell.Initialize(CurrentColors);
			return temp.gameObject.GetComponent<Cell>();
		}

		/// <summary>
		/// Rebuilds CurrentColors from the cells, leaving out the empty colour, and binds colour i
		/// to ColorButtons[i]. There must be at least as many buttons as colours, and at least one
		/// colour for ColorButtons[0].
		/// </summary>
		public void CreateColorButttons()
        {
			CurrentColors = new List<Color>();
			for (int i = 0; i < LinesCount; i++)
			{
				for (int j = 0; j < ColomnsCount; j++)
				{
					if(Cells[i][j].MyColor != NormalColor && !CurrentColors.Contains(Cells[i][j].MyColor))
                    {
						CurrentColors.Add(Cells[i][j].MyColor);
					}
				}
			}

			for (int i = 0; i < CurrentColors.Count; i++)
			{
				ColorButtons[i].ActivateColor();
				ColorButtons[i].MyColor = CurrentColors[i];
			}

			// The first colour found in row-major order becomes the starting colour.
			ColorButtons[0].EnableColor();
		}

		public void CreateNumbers()
		{
			CreateColorNumbersUp();
			CreateColorNumbersLeft();
		}

		/// <summary>
		/// For every colour, walks each column from top to bottom and turns each unbroken run of
		/// that colour into a Number that shows the run length and holds the run's cells. A column
		/// reading red, red, empty, red gives the red clues 2 and 1. The results go into
		/// ColorsNumbersUp, one entry per colour with one list per column.
		/// </summary>
		public void CreateColorNumbersUp()
        {
			List<Color> tempColors = new List<Color>();

			// Colours are collected column by column here, so their order can differ from the left
			// clues and from CurrentColors.
			for (int j = 0; j < ColomnsCount; j++)
			{
				for (int i = 0; i < LinesCount; i++)
				{
					if (Cells[i][j].MyColor != NormalColor && !tempColors.Contains(Cells[i][j].MyColor))
					{
						tempColors.Add(Cells[i][j].MyColor);
					}
				}
			}

			ColorsNumbersUp = new List<ColorNumbers>();
			// Destroys any clue objects already under the parent before rebuilding.
			foreach (Transform child in numberParentUp.transform) Destroy(child.gameObject);

			for (int k = 0; k < tempColors.Count; k++)
			{
				// One container per colour, named after the colour's string form, holds that
				// colour's column clues.
				GameObject tempNumberColomn = new GameObject();
				tempNumberColomn.transform.SetParent(numberParentUp.transform);
				tempNumberColomn.transform.localScale = new Vector3(1, 1, 1);
				tempNumberColomn.transform.localPosition = new Vector3(0, 0, 0);
				tempNumberColomn.name = tempColors[k].ToString();
				List<List<Number>> numbers = new List<List<Number>>();

				float k5 = 0f;
				for (int i = 0; i < ColomnsCount; i++)
				{
					if (i % 5 == 0)
					{
						k5 += 2;
					}

					List<Number> tempNumbers = new List<Number>();
					List<Cell> tempCells = new List<Cell>();
					int temp = 0;
					for (int j = 0; j < LinesCount; j++)
					{
						// A cell of any other colour, empty included, closes the current run; the
						// check after the loop closes a run that reaches the bottom edge.
						if (Cells[j][i].MyColor == tempColors[k])
						{
							temp++;
							tempCells.Add(cells[j][i]);
						}
						else
						{
							if (temp > 0)
							{
								GameObject tempObject = Instantiate(numberPrefab);
								tempObject.transform.SetParent(tempNumberColomn.transform);
								tempObject.transform.localScale = new Vector3(1, 1, 1);
								tempObject.GetComponent<Number>().MyValue = temp.ToString();
								tempObject.GetComponent<Number>().MyColor = tempColors[k];
								tempObject.GetComponent<Number>().Cells = tempCells;
								tempObject.GetComponent<Number>().ResetNumber();
								Numbers.Add(tempObject.GetComponent<Number>());
								tempNumbers.Add(tempObject.GetComponent<Number>());
								temp = 0;
								// A fresh list is needed because the finished Number keeps a
								// reference to tempCells.
								tempCells = new List<Cell>();
							}
						}
					}

					if (temp > 0)
					{
						GameObject tempObject = Instantiate(numberPrefab);
						tempObject.transform.SetParent(tempNumberColomn.transform);
						tempObject.transform.localScale = new Vector3(1, 1, 1);
						tempObject.GetComponent<Number>().MyValue = temp.ToString();
						tempObject.GetComponent<Number>().MyColor = tempColors[k];
						tempObject.GetComponent<Number>().Cells = tempCells;
						tempObject.GetComponent<Number>().ResetNumber();
						Numbers.Add(tempObject.GetComponent<Number>());
						tempNumbers.Add(tempObject.GetComponent<Number>());
						temp = 0;
						tempCells = new List<Cell>();
					}

					// g walks the runs from top to bottom while j counts down, so the first run
					// sits highest. With runs 2 and 3, the 2 sits 35 units above the 3, which sits
					// cellSize.y above startPosition.y; x comes from the column's top cell plus 1.
					for (int j = tempNumbers.Count - 1, g = 0; j >= 0; j--, g++)
					{
						tempNumbers[g].gameObject.transform.localPosition = new Vector3(Cells[0][i].transform.localPosition.x + 1, startPosition.y + (cellSize.y + 35f * j));
					}
					numbers.Add(tempNumbers);
				}
				ColorsNumbersUp.Add(new ColorNumbers(tempColors[k], numbers));
			}
		}

		/// <summary>
		/// Builds runs the same way along each row, left to right, into ColorsNumbersLeft, with
		/// colours gathered in row-major order.
		/// </summary>
		public void CreateColorNumbersLeft()
        {
			List<Color> tempColors = new List<Color>();
			for (int i = 0; i < LinesCount; i++)
			{
				for (int j = 0; j < ColomnsCount; j++)
				{
					if (Cells[i][j].MyColor != NormalColor && !tempColors.Contains(Cells[i][j].MyColor))
					{
						tempColors.Add(Cells[i][j].MyColor);
					}
				}
			}

			ColorsNumbersLeft = new List<ColorNumbers>();
			foreach (Transform child in numberParentLeft.transform) Destroy(child.gameObject);
			for (int k = 0; k < tempColors.Count; k++)
			{
				GameObject tempNumberLine = new GameObject();
				tempNumberLine.transform.SetParent(numberParentLeft.transform);
				tempNumberLine.transform.localScale = new Vector3(1, 1, 1);
				tempNumberLine.transform.localPosition = new Vector3(0, 0, 0);
				tempNumberLine.name = tempColors[k].ToString();
				List<List<Number>> numbers = new List<List<Number>>();
				float k5 = 0f;
				for (int i = 0; i < LinesCount; i++)
				{
					if (i % 5 == 0)
					{
						// k5 grows by 2 at every fifth row, so clues for rows 0 to 4 move down by
						// 2, rows 5 to 9 by 4, and so on.
						k5 += 2;
					}

					List<Number> tempNumbers = new List<Number>();
					List<Cell> tempCells = new List<Cell>();
					int temp = 0;
					for (int j = 0; j < ColomnsCount; j++)
					{
						if (Cells[i][j].MyColor == tempColors[k])
						{
							temp++;
							tempCells.Add(cells[i][j]);
						}
						else
						{
							if (temp > 0)
							{
								GameObject tempObject = Instantiate(numberPrefab);
								tempObject.transform.SetParent(tempNumberLine.transform);
								tempObject.transform.localScale = new Vector3(1, 1, 1);
								tempObject.GetComponent<Number>().MyValue = temp.ToString();
								tempObject.GetComponent<Number>().MyColor = tempColors[k];
								tempObject.GetComponent<Number>().Cells = tempCells;
								tempObject.GetComponent<Number>().ResetNumber();
								Numbers.Add(tempObject.GetComponent<Number>());
								tempNumbers.Add(tempObject.GetComponent<Number>());
								temp = 0;
								tempCells = new List<Cell>();
							}
						}
					}

					if (temp > 0)
					{
						GameObject tempObject = Instantiate(numberPrefab);
						tempObject.transform.SetParent(tempNumberLine.transform);
						tempObject.transform.localScale = new Vector3(1, 1, 1);
						tempObject.GetComponent<Number>().MyValue = temp.ToString();
						tempObject.GetComponent<Number>().MyColor = tempColors[k];
						tempObject.GetComponent<Number>().Cells = tempCells;
						tempObject.GetComponent<Number>().ResetNumber();
						Numbers.Add(tempObject.GetComponent<Number>());
						tempNumbers.Add(tempObject.GetComponent<Number>());
						temp = 0;
						tempCells = new List<Cell>();
					}

					for (int j = tempNumbers.Count - 1, g = 0; j >= 0; j--, g++)
					{
						// The first run sits farthest left: a row with runs 1 and 4 puts the 1 at
						// startPosition.x - (cellSize.x + 35) and the 4 at startPosition.x -
						// cellSize.x.
						tempNumbers[g].gameObject.transform.localPosition = new Vector3(startPosition.x - (cellSize.x + 35 * j), startPosition.y - cellSize.y * i - k5);
					}
					numbers.Add(tempNumbers);
				}
				ColorsNumbersLeft.Add(new ColorNumbers(tempColors[k], numbers));
			}
		}

		public void CreateNumbersPanels()
		{
			CreateNumbersPanelsUp();
			CreateNumberPanelsLeft();
		}

		/// <summary>
		/// Creates one panel per full block of five columns. The first and last panels are widened
		/// by 2 and placed from the corner cells with their own offsets; the others are placed from
		/// the first top cell of their block. With 10 columns only the first and last branches run,
		/// and with a single block only the first does.
		/// </summary>
		public void CreateNumbersPanelsUp()
        {
			for (int i = 0; i < ColomnsCount / 5; i++)
			{
				GameObject temp = Instantiate(NumbersPanelUpPrefab);
				NumbersPanel tempPanel = temp.GetComponent<NumbersPanel>();
				temp.transform.SetParent(NumbersPanelsParent.transform);
				temp.transform.localScale = new Vector3(1, 1, 1);

				if (i == 0)
				{
					tempPanel.RectTransform.sizeDelta = tempPanel.RectTransform.sizeDelta + Vector2.right * 2;
					temp.transform.localPosition = new Vector3((Cells[0][0].gameObject.transform.localPosition - new Vector3(-1 * (CellSize.x * 2 - BorderSize.y / 2), CellSize.y * 2 - BorderSize.x / 2, 0f)).x,
						StartNumbersUpPanelPosition.y, 0f) + OffsetLeftUpPanelPosition;
				}
				else if (i == (ColomnsCount / 5) - 1)
				{
					tempPanel.RectTransform.sizeDelta = tempPanel.RectTransform.sizeDelta + Vector2.right * 2;
					temp.transform.localPosition = new Vector3((Cells[0][ColomnsCount - 1].gameObject.transform.localPosition - new Vector3(CellSize.x * 2 - BorderSize.y / 2, CellSize.y * 2 - BorderSize.x / 2, 0f)).x,
						StartNumbersUpPanelPosition.y, 0f) + OffsetRightUpPanelPosition;
				}
				else
				{
					temp.transform.localPosition = new Vector3((Cells[0][i * 5].gameObject.transform.localPosition - new Vector3(-1f * (CellSize.x * 2), -1f * (CellSize.x / 2 + BorderSize.x / 2 + 0.5f), 0f)).x,
						StartNumbersUpPanelPosition.y, 0f) + OffsetMidUpPanelPosition;
				}

				// Select panels are appended in panel order, which gives SelectUpPanels its column
				// indexing.
				for (int j = 0; j < tempPanel.SelectPanels.Count; j++)
				{
					SelectUpPanels.Add(tempPanel.SelectPanels[j]);
				}
			}
		}

		public void CreateNumberPanelsLeft()
        {
			for (int i = 0; i < LinesCount / 5; i++)
			{
				GameObject temp = Instantiate(NumbersPanelLeftPrefab);
				temp.transform.SetParent(NumbersPanelsParent.transform);
				temp.transform.localScale = new Vector3(1, 1, 1);
				// Left panels are stepped evenly from StartNumbersLeftPanelPosition rather than
				// placed from cell positions.
				temp.transform.localPosition = StartNumbersLeftPanelPosition + NumbersLeftPanelStep * i;
				NumbersPanel tempPanel = temp.GetComponent<NumbersPanel>();

				for (int j = 0; j < tempPanel.SelectPanels.Count; j++)
				{
					SelectLeftPanels.Add(tempPanel.SelectPanels[j]);
				}
			}
		}

		/// <summary>
		/// Places four corner pieces off the corner cells. It then adds a left and a right piece
		/// for each inner block of five rows, and an up and a down piece for each inner block of
		/// five columns.
		/// </summary>
		private void CreateBorder()
        {
			Vector3 posLeftUp = Cells[0][0].gameObject.transform.localPosition - new Vector3(-1 * (CellSize.x * 2 - BorderSize.y / 2), CellSize.y * 2 - BorderSize.x / 2, 0f);
			Vector3 posLeftDwn = Cells[LinesCount - 1][0].gameObject.transform.localPosition - new Vector3(-1 * (CellSize.x * 2 - BorderSize.y / 2), -1f * (CellSize.y * 2 - BorderSize.x / 2), 0f);
			Vector3 posRightUp = Cells[0][ColomnsCount - 1].gameObject.transform.localPosition - new Vector3(CellSize.x * 2 - BorderSize.y / 2, CellSize.y * 2 - BorderSize.x / 2, 0f);
			Vector3 posRightDwn = Cells[LinesCount - 1][ColomnsCount - 1].gameObject.transform.localPosition - new Vector3(CellSize.x * 2 - BorderSize.y / 2, -1f * (CellSize.y * 2 - BorderSize.x / 2), 0f);

			GameObject leftUp = Instantiate(LeftUpAngleBorderPrefab);
			leftUp.transform.SetParent(BordersParent.transform);
			leftUp.transform.localScale = new Vector3(1, 1, 1);
			leftUp.transform.localPosition = posLeftUp;

			GameObject leftDwn = Instantiate(LeftDownAngleBorderPrefab);
			leftDwn.transform.SetParent(BordersParent.transform);
			leftDwn.transform.localScale = new Vector3(1, 1, 1);
			leftDwn.transform.localPosition = posLeftDwn;

			GameObject rightUp = Instantiate(RightUpAngleBorderPrefab);
			rightUp.transform.SetParent(BordersParent.transform);
			rightUp.transform.localScale = new Vector3(1, 1, 1);
			rightUp.transform.localPosition = posRightUp;

			GameObject rightDwn = Instantiate(RightDownAngleBorderPrefab);
			rightDwn.transform.SetParent(BordersParent.transform);
			rightDwn.transform.localScale = new Vector3(1, 1, 1);
			rightDwn.transform.localPosition = posRightDwn;


			// Inner pieces go at blocks 1 to count/5 - 2: 15 lines give one pair at row 5, and 10
			// lines give none.
			if (LinesCount / 5 > 2)
			{
				for (int i = 1; i < LinesCount / 5 - 1; i++)
				{
					Vector3 posLeft = Cells[i * 5][0].gameObject.transform.localPosition - new Vector3(CellSize.x / 2 + BorderSize.x / 2 + 0.5f, CellSize.y * 2, 0f);
					Vector3 posRight = Cells[i * 5][ColomnsCount - 1].gameObject.transform.localPosition - new Vector3(-1f * (CellSize.x / 2 + BorderSize.x / 2 + 0.5f), CellSize.y * 2, 0f);

					GameObject left = Instantiate(LeftBorderPrefab);
					left.transform.SetParent(BordersParent.transform);
					left.transform.localScale = new Vector3(1, 1, 1);
					left.transform.localPosition = posLeft;

					GameObject right = Instantiate(RightBorderPrefab);
					right.transform.SetParent(BordersParent.transform);
					right.transform.localScale = new Vector3(1, 1, 1);
					right.transform.localPosition = posRight;
				}
			}

			if (ColomnsCount / 5 > 2)
			{
				for (int i = 1; i < ColomnsCount / 5 - 1; i++)
				{
					Vector3 posUp = Cells[0][i * 5].gameObject.transform.localPosition - new Vector3(-1f * (CellSize.x * 2), -1f * (CellSize.x / 2 + BorderSize.x / 2 + 0.5f), 0f);
					Vector3 posDwn = Cells[LinesCount - 1][i * 5].gameObject.transform.localPosition - new Vector3(-1f * (CellSize.x * 2), CellSize.x / 2 + BorderSize.x / 2 + 0.5f, 0f);

					GameObject up = Instantiate(UpBorderPrefab);
					up.transform.SetParent(BordersParent.transform);
					up.transform.localScale = new Vector3(1, 1, 1);
					up.transform.localPosition = posUp;

					GameObject dwn = Instantiate(DownBorderPrefab);
					dwn.transform.SetParent(BordersParent.transform);
					dwn.transform.localScale = new Vector3(1, 1, 1);
					dwn.transform.localPosition = posDwn;
				}
			}
		}


		/// <summary>
		/// Highlights row x and column y: it turns on their select panels and the select shadow on
		/// every cell of both lines.
		/// </summary>
		public void SelectLines(int x, int y)
		{
			LastSelectIndex = new Vector2(x, y);
			SelectUpPanels[y].SetActive(true);
			SelectLeftPanels[x].SetActive(true);

			for (int i = 0; i < LinesCount; i++)
			{
				Cells[i][y].EnableSelectShadow();
			}
			for (int j = 0; j < ColomnsCount; j++)
			{
				Cells[x][j].EnableSelectShadow();
			}
		}

		/// <summary>
		/// Uses LastSelectIndex, so it clears the lines from the most recent SelectLines call.
		/// </summary>
		public void DeselectLines()
		{
			SelectUpPanels[(int)LastSelectIndex.y].SetActive(false);
			SelectLeftPanels[(int)LastSelectIndex.x].SetActive(false);
			for (int i = 0; i < LinesCount; i++)
			{
				Cells[i][(int)LastSelectIndex.y].DisableSelectShadow();
			}
			for (int i = 0; i < ColomnsCount; i++)
			{
				Cells[(int)LastSelectIndex.x][i].DisableSelectShadow();
			}
		}

		/// <summary>
		/// Puts the hover shadow on each of the four orthogonal neighbours that is not a block; at
		/// an edge the index is out of range and the empty catch skips that side.
		/// </summary>
		public void SelectActiveHintsCells(Cell value)
        {
			LastCellEnter = value;

			try
			{
				if(Cells[(int)value.Index.x + 1][(int)value.Index.y].IsBlock == false)
                {
					Cells[(int)value.Index.x + 1][(int)value.Index.y].EnableMouseEnterShadow();
				}
			}
			catch { }

			try
			{
				if (Cells[(int)value.Index.x - 1][(int)value.Index.y].IsBlock == false)
				{
					Cells[(int)value.Index.x - 1][(int)value.Index.y].EnableMouseEnterShadow();
				}
			}
			catch { }

			try
			{
				if (Cells[(int)value.Index.x][(int)value.Index.y + 1].IsBlock == false)
				{
					Cells[(int)value.Index.x][(int)value.Index.y + 1].EnableMouseEnterShadow();
				}
			}
			catch { }

			try
			{
				if (Cells[(int)value.Index.x][(int)value.Index.y - 1].IsBlock == false)
				{
					Cells[(int)value.Index.x][(int)value.Index.y - 1].EnableMouseEnterShadow();
				}
			}
			catch { }
		}

		/// <summary>
		/// Clears the shadow on all four neighbours whether or not they are blocks; the catches let
		/// out-of-range sides fall through.
		/// </summary>
		public void DeselectActiveHintsCells(Cell value)
		{
			LastCellEnter = null;

			try
			{
				Cells[(int)value.Index.x + 1][(int)value.Index.y].DisableMouseEnterShadow();

			}
			catch { }

			try
			{
				Cells[(int)value.Index.x - 1][(int)value.Index.y].DisableMouseEnterShadow();
			}
			catch { }

			try
			{
				Cells[(int)value.Index.x][(int)value.Index.y + 1].DisableMouseEnterShadow();
			}
			catch { }

			try
			{
				Cells[(int)value.Index.x][(int)value.Index.y - 1].DisableMouseEnterShadow();
			}
			catch { }
		}

		/// <summary>
		/// Called with the cell now under the pointer. It rebuilds CellsMustPainted as the straight
		/// line from CurrentIndex to that cell along their shared row or column, both ends
		/// included, starting at CurrentIndex. From (2,3) to (2,6) this gives (2,3), (2,4), (2,5),
		/// (2,6); to (2,1) it gives (2,3), (2,2), (2,1).
		/// </summary>
		public void AddToPaintStack(Cell value)
		{
			// An existing run of two or more cells is cleaned with CleanCell(true) before the new
			// run is computed.
			if (CellsMustPainted.Count > 1)
			{
				for (int i = 0; i < CellsMustPainted.Count; i++)
				{
					CellsMustPainted[i].CleanCell(true);
				}
			}
			else
			{
				// With a hint armed and no run yet, the cell and its four neighbours are revealed
				// instead of drawn, then the hint is used up and the stack is reset.
				if (UseHint == true)
                {
					value.Hint();
					try
					{
						Cells[(int)value.Index.x + 1][(int)value.Index.y].Hint();
					}
					catch { }

					try
					{
						Cells[(int)value.Index.x - 1][(int)value.Index.y].Hint();
					}
					catch { }

					try
					{
						Cells[(int)value.Index.x][(int)value.Index.y + 1].Hint();
					}
					catch { }

					try
					{
						Cells[(int)value.Index.x][(int)value.Index.y - 1].Hint();
					}
					catch { }

					// In the second level, while the tutorial is active, this reveal moves the
					// tutorial page to its next step.
					if (PlayerController.Instance.CurrentPlayerData.CurrentLevel == 2 && TutorialController.Instance.TutorialIsActive() == true)
					{
						TutorialController.Instance.CurrentPage.NextStep();
					}

					AudioController.PlaySound(AudioKey.Hint2);

					DeselectActiveHintsCells(value);
					DisableHint();
					ResetPaintStack();
					return;
				}
			}

			Drawing = true;

			// A cell on neither the start's row nor its column leaves the stack as it was, already
			// cleaned above if it held two or more cells.
			if (CurrentIndex.x == value.Index.x)
			{
				if (CurrentIndex.y > value.Index.y)
				{
					CellsMustPainted = new List<Cell>();
					for (int i = (int)CurrentIndex.y; i >= value.Index.y; i--)
					{
						Cells[(int)CurrentIndex.x][i].IsDrawing = true;
						CellsMustPainted.Add(Cells[(int)CurrentIndex.x][i]);
					}
				}
				else
				{
					CellsMustPainted = new List<Cell>();
					for (int i = (int)CurrentIndex.y; i <= value.Index.y; i++)
					{
						Cells[(int)CurrentIndex.x][i].IsDrawing = true;
						CellsMustPainted.Add(Cells[(int)CurrentIndex.x][i]);
					}
				}
			}
			else if (CurrentIndex.y == value.Index.y)
			{
				if (CurrentIndex.x > value.Index.x)
				{
					CellsMustPainted = new List<Cell>();
					for (int i = (int)CurrentIndex.x; i >= value.Index.x; i--)
					{
						Cells[i][(int)CurrentIndex.y].IsDrawing = true;
						CellsMustPainted.Add(Cells[i][(int)CurrentIndex.y]);
					}
				}
				else
				{
					CellsMustPainted = new List<Cell>();
					for (int i = (int)CurrentIndex.x; i <= value.Index.x; i++)
					{
						Cells[i][(int)CurrentIndex.y].IsDrawing = true;
						CellsMustPainted.Add(Cells[i][(int)CurrentIndex.y]);
					}
				}
			}

			// Each cell in the run gets its 1-based position and a preview colour 0.5 lighter per
			// channel than CurrentColor.
			if (CellsMustPainted.Count > 1)
			{
				for (int i = 0; i < CellsMustPainted.Count; i++)
				{
					CellsMustPainted[i].SetNumber(i + 1, new Color(CurrentColor.r + 0.5f, CurrentColor.g + 0.5f, CurrentColor.b + 0.5f));
				}
			}
		}

		/// <summary>
		/// When the pointer moves back onto the next-to-last cell, the last cell is dropped and
		/// cleaned, so [a, b, c] becomes [a, b] when b is entered again.
		/// </summary>
		public void RemoveFromPaintStack(Cell value)
		{
			if (CellsMustPainted.Count > 1)
			{
				if (CellsMustPainted[CellsMustPainted.Count - 2] == value)
				{
					CellsMustPainted[CellsMustPainted.Count - 1].IsDrawing = false;
					CellsMustPainted[CellsMustPainted.Count - 1].CleanCell(true);
					CellsMustPainted.Remove(CellsMustPainted[CellsMustPainted.Count - 1]);
				}
			}
		}

		/// <summary>
		/// Started from Update on release; paints or crosses out the stack one cell every 0.005
		/// seconds of real time, then ends drawing and empties the stack.
		/// </summary>
		public IEnumerator DrawingStack()
        {
			DrawingCoroutineActive = true;
			float waitTime = 0.005f;
			// If CurrentColor changes during the run, every remaining cell is cleaned instead of
			// drawn, without waiting.
			Color tempColor = CurrentColor;
			for (int i = 0; i < CellsMustPainted.Count; i++)
			{
				if (tempColor == CurrentColor)
				{
					yield return new WaitForSecondsRealtime(waitTime);

					// The drawing type is read for each cell, so a change during the run applies
					// to the remaining cells; None does neither action.
					if (CurrentDrawingType == DrawingType.Paint)
					{
						CellsMustPainted[i].PaintCell();
					}
					else if (CurrentDrawingType == DrawingType.Cross)
                    {
						CellsMustPainted[i].CrossoutCell();
					}
				}
				else
				{
					CellsMustPainted[i].CleanCell(false);
				}
			}

			DrawingCoroutineActive = false;
			Drawing = false;
			// Goes through the property setter, so Cross stays in place while CrossMode is on.
			CurrentDrawingType = DrawingType.None;
			ResetPaintStack();
		}

		/// <summary>
		/// Cleans every previewed cell and ends drawing without painting anything.
		/// </summary>
		public void CancelDrawing()
		{
			for (int i = 0; i < CellsMustPainted.Count; i++)
			{
				CellsMustPainted[i].CleanCell(true);
			}

			Drawing = false;
			CurrentDrawingType = DrawingType.None;
			ResetPaintStack();
		}

		public void ResetPaintStack()
        {
			// Assigns a new list, so any reference still held to the old list keeps its contents.
			CellsMustPainted = new List<Cell>();
		}

		/// <summary>
		/// Refreshes all clues. If every clue of the current colour is done, it either moves to the
		/// next unfinished colour with its animation or, when none remain, starts FinishLevel.
		/// </summary>
		public void CheckGrid()
        {
			CheckNumbers();

			if (CheckCells() == true)
			{
				if(SwapColor() == false)
                {
					StartCoroutine(FinishLevel());
				}
                else
                {
					GameplayAnimationController.Instance.ColorCompliteAnimation();
				}
			}
		}

		public void CheckNumbers()
        {
			for (int i = 0; i < ColorsNumbersLeft.Count; i++)
			{
				ColorsNumbersLeft[i].CheckNumbersLeft();
			}

			for (int i = 0; i < ColorsNumbersUp.Count; i++)
			{
				ColorsNumbersUp[i].CheckNumbersUp();
			}
		}

		/// <summary>
		/// Counts the current colour's clues on both sides and how many of them report Done. It
		/// returns true only when the two counts match, which also holds when the colour has no
		/// clues.
		/// </summary>
		public bool CheckCells()
		{
			int tempSum = 0;
			int tempSumOwn = 0;
			for (int i = 0; i < ColorsNumbersLeft.Count; i++)
			{
				if (ColorsNumbersLeft[i].MyColor == CurrentColor)
				{
					for (int j = 0; j < ColorsNumbersLeft[i].Numbers.Count; j++)
					{
						for (int g = 0; g < ColorsNumbersLeft[i].Numbers[j].Count; g++)
						{											
							tempSum++;
							if (ColorsNumbersLeft[i].Numbers[j][g].Done() == true)
							{
								tempSumOwn++;
							}
						}
					}
				}
			}

			for (int i = 0; i < ColorsNumbersUp.Count; i++)
			{
				if (ColorsNumbersUp[i].MyColor == CurrentColor)
				{
					for (int j = 0; j < ColorsNumbersUp[i].Numbers.Count; j++)
					{
						for (int g = 0; g < ColorsNumbersUp[i].Numbers[j].Count; g++)
						{						
							tempSum++;
							if (ColorsNumbersUp[i].Numbers[j][g].Done() == true)
							{
								tempSumOwn++;
							}
						}
					}
				}
			}
			return tempSum == tempSumOwn;
		}

		/// <summary>
		/// After more than 12 correct cells in a row, a floating text appears and the combo
		/// restarts. In world 1 levels 1 and 2 this is held back while the tutorial runs, and the
		/// combo keeps growing.
		/// </summary>
		public void IncreaseCellsDone(Cell cell)
        {
			CellsDone++;
			CellCombo++;
			
			if(CellCombo > 12)
            {
				if ((PlayerController.Instance.CurrentPlayerData.CurrentLevel == 1 || PlayerController.Instance.CurrentPlayerData.CurrentLevel == 2)
					&& PlayerController.Instance.CurrentPlayerData.CurrentWorld == 1)
				{
					if (!TutorialController.Instance.TutorialIsActive())
					{
						CreateAnimationText(cell.transform.position);
						CellCombo = 0;
					}
				}
                else
                {
					CreateAnimationText(cell.transform.position);
					CellCombo = 0;
				}
			}
			
			if (!TutorialController.Instance.TutorialIsActive())
			{
				// Coins drop every (int)(1 / (NumberCoinsPerLevel / NumAvailableCells)) cells.
				// With a quota of 4 and 64 coloured cells that is every 16th correct cell, as long
				// as coins remain and the level allows them.
				if (CoinsAvailableObtaining == true && CurrentNumberСoinsToСollect > 0 && CellsDone % (int)(1f / ((float)NumberCoinsPerLevel / NumAvailableCells)) == 0)
				{
					AudioController.PlaySound(AudioKey.Bonus);
					CreateBonus(0, cell.transform.position);
					CurrentNumberСoinsToСollect--;
				}

				// Every 50th correct cell cuts the first hint type's cooldown and every 125th cuts
				// the second's, each only while that hint is not full; at cell 250 both fire.
				if (CellsDone % 50 == 0 && Hints[0].HintNotFull() == true)
				{
					AudioController.PlaySound(AudioKey.Bonus);
					ReduceHintsCooldownTime(HintType.Type_1);
					CreateBonus(1, cell.transform.position);
				}
				if (CellsDone % 125 == 0 && Hints[1].HintNotFull() == true)
				{
					AudioController.PlaySound(AudioKey.Bonus);
					ReduceHintsCooldownTime(HintType.Type_2);
					CreateBonus(2, cell.transform.position);
				}
			}
		}

		public void ReduceHintsCooldownTime(HintType type)
		{
			for (int i = 0; i < Hints.Count; i++)
			{
				Hints[i].ReduceCooldownTime(type);
			}
		}

        /// <summary>
        /// Resets the combo and lights the next mistake indicator. Once every indicator is lit, the
        /// next mistake calls Gameover, so with three indicators the fourth mistake ends the game.
        /// </summary>
        public void AddMistake()
        {
			CellCombo = 0;
			AudioController.PlaySound(AudioKey.Mistake);
			if (MistakesCount < Mistakes.Count)
			{
				Mistakes[MistakesCount].Enable();
				MistakesCount++;

				if (MistakesCount > Mistakes.Count)
				{
					Gameover();
				}
			}
			else
			{
				Gameover();
			}
		}

		public void RemoveMoveCoinsObjects(GameObject bonusObject)
        {
			if (MoveCoinsObjects == null || MoveCoinsObjects.Count == 0)
			{
				return;
			}
			MoveCoinsObjects.Remove(bonusObject);
		}

		/// <summary>
		/// Type 0 is a coin and adds CurrencyAmount to the level's coins at once; types 1 and 2 are
		/// the hint bonuses from IncreaseCellsDone. The last argument is true only for coins.
		/// </summary>
		public void CreateBonus(int type, Vector3 position)
		{
			GameObject temp = Instantiate(BonusObjectPrefab);
			if (type == 0)
			{
				CurrencyOnLevel += CurrencyAmount;
			}
			temp.transform.SetParent(BonusObjectParent.transform);
			temp.transform.localScale = new Vector3(1, 1, 1);
			temp.transform.position = position;
			temp.GetComponent<BonusObject>().Initialize(type, CurrencyAmount, type == 0);
		}

		public void CreateAnimationText(Vector3 position)
        {
			GameObject temp = Instantiate(animationTextObjectPrefab);
			temp.transform.SetParent(AnimationTextObjectParent.transform);
			temp.transform.localScale = new Vector3(1, 1, 1);
			temp.transform.position = position + new Vector3(0, 1, 0);
			// The text key is built from a random index supplied by GameplayAnimationController
			// and looked up through Localizator.
			temp.GetComponent<GameplayAnimationText>().Initialize(Localizator.GetText("game_animation_" + GameplayAnimationController.Instance.GetRandom().ToString() + "_txt"));
        }

		/// <summary>
		/// Marks the button of the current colour as done, then enables the first button, among the
		/// first CurrentColors.Count, that is not done and returns true. It returns false when
		/// every colour is finished.
		/// </summary>
		public bool SwapColor()
		{
			for (int i = 0; i < colorButtons.Count; i++)
			{
				if (ColorButtons[i].MyColor == CurrentColor)
				{
					ColorButtons[i].IsDone = true;
				}
			}

			for (int i = 0; i < CurrentColors.Count; i++)
			{
				if (ColorButtons[i].IsDone == false)
				{
				    AudioController.PlaySound(AudioKey.ColorComplete);
					ColorButtons[i].EnableColor();
					return true;
                }
			}

			return false;
		}

		/// <summary>
		/// Clears the armed flag and releases the current hint object, if there is one.
		/// </summary>
		public void DisableHint()
		{
			UseHint = false;
			if (CurrentHint != null)
			{
				CurrentHint.Disable();
				CurrentHint = null;
			}
		}

		/// <summary>
		/// Turning cross mode off clears CrossMode first so the drawing type really becomes None,
		/// and restores the normal cursor when the game cursor option is on.
		/// </summary>
		public void EnableCrossMode(bool value)
		{
			CrossMode = value;
			AudioController.PlaySound(AudioKey.Click);
			if (value == false)
			{
				CurrentDrawingType = DrawingType.None;
				if (Options.Instance.EnableGameCursor == true)
				{
					Cursor.SetCursor((Texture2D)Resources.Load("Cursor"), Vector2.zero, CursorMode.Auto);
				}
				return;
			}
			
			if (Options.Instance.EnableGameCursor == true)
			{
				Cursor.SetCursor((Texture2D)Resources.Load("Cursor Cross Mode"), Vector2.zero, CursorMode.Auto);
			}
		}

		/// <summary>
		/// Makes the booster image fully transparent on every hint that is not full.
		/// </summary>
		public void CheckingHintsUsed()
        {
			for (int i = 0; i < Hints.Count; i++)
			{
				if (Hints[i].HintNotFull() == true)
				{
					Color tempColor = Hints[i].BoosterOnObject.color;
					tempColor.a = 0;
					Hints[i].BoosterOnObject.color = tempColor;
				}
			}
		}

		/// <summary>
		/// Shows the picture behind the grid by hiding the grid, GUI and windows; Update reverses
		/// this on the next click.
		/// </summary>
		public void EnableBackground(bool value)
        {
			if (value == true)
			{
				CheckingHintsUsed();
			}

			GridMainObject.SetActive(!value);
			GuiPanelObject.SetActive(!value);
			WindowsObject.SetActive(!value);
			ShowBackgroundText.SetActive(value);
			ShowBackground = value;
		}

		/// <summary>
		/// Reads Options.Instance.TextureSelect again so that every cell uses the selected texture.
		/// </summary>
		public void SetCellTexture()
        {
			for (int i = 0; i < LinesCount; i++)
			{
				for (int j = 0; j < ColomnsCount; j++)
				{
					Cells[i][j].ColorImage.sprite = CellTextures[Options.Instance.TextureSelect];
				}
			}
		}

		/// <summary>
		/// Saves the remaining coin count and marks the level's coins achieved when none are left.
		/// It adds the level's coins to the player's total and sets Game.OpenGameplaySelect.
		/// </summary>
		public void ApplyCoinsState()
        {
			Game.OpenGameplaySelect = true;
			PlayerController.Instance.CurrentPlayerData.NumberСoinsToСollect = CurrentNumberСoinsToСollect;
			if (PlayerController.Instance.CurrentPlayerData.NumberСoinsToСollect == 0)
			{
				PlayerController.Instance.SetAchievedCoinState(Game.LevelsInWorldCount * (PlayerController.Instance.CurrentPlayerData.CurrentWorld - 1) + PlayerController.Instance.CurrentPlayerData.CurrentLevel, true);
			}
			PlayerController.Instance.AddCurrency(CurrencyOnLevel);
		}

		/// <summary>
		/// Shows the game over window and saves coins the same way as ApplyCoinsState, without
		/// setting Game.OpenGameplaySelect.
		/// </summary>
		public void Gameover()
		{
			AudioController.PlaySound(AudioKey.Gameover);
			GameoverWindowObject.SetActive(true);
			PlayerController.Instance.CurrentPlayerData.NumberСoinsToСollect = CurrentNumberСoinsToСollect;
			if (PlayerController.Instance.CurrentPlayerData.NumberСoinsToСollect == 0)
			{
				PlayerController.Instance.SetAchievedCoinState(Game.LevelsInWorldCount * (PlayerController.Instance.CurrentPlayerData.CurrentWorld - 1) + PlayerController.Instance.CurrentPlayerData.CurrentLevel, true);
			}
			PlayerController.Instance.AddCurrency(CurrencyOnLevel);
		}

        /// <summary>
        /// Fills every cell through Pass, calls SwapColor once per colour button, then runs
        /// CheckGrid so the normal finish path takes over; it does nothing once the level has
        /// finished.
        /// </summary>
        public void PassLevel()
        {
			if (IsFinish == false)
			{
				for (int i = 0; i < LinesCount; i++)
				{
					for (int j = 0; j < ColomnsCount; j++)
					{
						Cells[i][j].Pass();
					}
				}

				for (int i = 0; i < ColorButtons.Count; i++)
				{
					SwapColor();
				}

				CheckGrid();
			}		
		}

		/// <summary>
		/// Re-enables every cell collider; the two Disable methods below only turn colliders off,
		/// so this must run to undo them.
		/// </summary>
		public void EnableCellColider()
        {
			for (int i = 0; i < LinesCount; i++)
			{
				for (int j = 0; j < ColomnsCount; j++)
				{
					Cells[i][j].Collider.enabled = true;
				}
			}
		}

		/// <summary>
		/// Leaves only row rows clickable; call EnableCellColider first if other rows were disabled
		/// earlier.
		/// </summary>
		public void DisableCellColiderByRows(int rows)
        {
			for (int i = 0; i < LinesCount; i++)
			{
				if(i != rows)
                {
					for (int j = 0; j < ColomnsCount; j++)
					{
						Cells[i][j].Collider.enabled = false;
					}
				}
			}
		}

		public void DisableCellColiderByColomns(int colomn)
        {
			for (int i = 0; i < LinesCount; i++)
			{
				for (int j = 0; j < ColomnsCount; j++)
				{
					if (j != colomn)
					{
						Cells[i][j].Collider.enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// Waits for flying coins, then stops Update by disabling this component and plays the
		/// completion effects. It hides the play UI and, after one second, starts RequestFinish
		/// before saving progress.
		/// </summary>
		public IEnumerator FinishLevel()
		{
			yield return new WaitWhile(() => MoveCoinsObjects.Count > 0);
			IsFinish = true;
			// Disabling the component stops Update but not coroutines, so this coroutine and
			// RequestFinish keep running.
			enabled = false;
			GameplayAnimationController.Instance.LevelCompleteAnimation();
			for (int i = 0; i < LinesCount; i++)
			{
				for (int j = 0; j < ColomnsCount; j++)
				{
					Cells[i][j].Finish();
				}
			}
			for (int i = 0; i < ColorsNumbersLeft.Count; i++)
			{
				ColorsNumbersLeft[i].DisableNumbers();
			}
			for (int i = 0; i < ColorsNumbersUp.Count; i++)
			{
				ColorsNumbersUp[i].DisableNumbers();
			}

			GuiPanelObject.SetActive(false);
			NumbersPanelsParent.SetActive(false);
			BlackPanel.gameObject.SetActive(false);
			BordersParent.SetActive(false);
			ModeChangerObject.SetActive(false);
			DarkGridBack.SetActive(true);
			AudioController.PlaySound(AudioKey.LevelComplete);
			yield return new WaitForSeconds(1f);
			// StartCoroutine returns at RequestFinish's first yield, so the saving below runs in
			// the same frame while the grid animates.
			StartCoroutine(RequestFinish(PlayerController.Instance.CurrentPlayerData.CurrentWorld, PlayerController.Instance.CurrentPlayerData.CurrentLevel));



			PlayerController.Instance.CurrentPlayerData.NumberСoinsToСollect = CurrentNumberСoinsToСollect;
			if (PlayerController.Instance.CurrentPlayerData.NumberСoinsToСollect == 0)
			{
				PlayerController.Instance.SetAchievedCoinState(Game.LevelsInWorldCount * (PlayerController.Instance.CurrentPlayerData.CurrentWorld - 1) + PlayerController.Instance.CurrentPlayerData.CurrentLevel, true);
			}
			PlayerController.Instance.AddCurrency(CurrencyOnLevel);
			// Stars from mistakes: 0 gives 3, 1 gives 2, and any more gives 1.
			PlayerController.Instance.SetLevelState(PlayerController.Instance.CurrentPlayerData.CurrentWorld, PlayerController.Instance.CurrentPlayerData.CurrentLevel, true,
			MistakesCount <= 0 ? 3 : MistakesCount <= 1 ? 2 : 1);
			PlayerController.Instance.RequestOpenNextLevel();
		}

        IEnumerator MoveToFinish()
        {
			double distance = Math.Sqrt(Math.Pow(FinishPosition.x - GridMainObject.transform.localPosition.x, 2) + Math.Pow(FinishPosition.y - GridMainObject.transform.localPosition.y, 2));
			float speed = (float)distance / 100f;

			while (GridMainObject.transform.localPosition != FinishPosition)
			{
				GridMainObject.transform.localPosition = Vector3.MoveTowards(GridMainObject.transform.localPosition, FinishPosition, speed);
				yield return null;
			}
		}

		IEnumerator ScaleToFinish()
        {
			float currentTime = 0;
			while (Vector3.Distance(GridMainObject.transform.localScale, FinishSize) > 0.05f)
			{
				GridMainObject.transform.localScale = Vector3.Lerp(GridMainObject.transform.localScale, FinishSize, currentTime / 0.75f);
				currentTime += Time.deltaTime;
				yield return null;
			}
		}

		IEnumerator ShowFinishWindow(int world, int level)
        {
			while (GridMainObject.transform.localPosition != FinishPosition && GridMainObject.transform.localScale != FinishSize)
			{
				yield return null;
			}

			DarkGridBack.SetActive(false);
			Finish.Show(MistakesCount, CurrencyOnLevel, world, level);
		}

		/// <summary>
		/// Eases the grid toward FinishPosition and FinishSize with a Lerp factor of elapsed time /
		/// 5 until the scale is within 0.05 and the position within 0.1. It then hides the dark
		/// backdrop and shows the finish screen.
		/// </summary>
		IEnumerator RequestFinish(int world, int level)
		{
			float currentTime = 0;
			while (Vector3.Distance(GridMainObject.transform.localScale, FinishSize) > 0.05f || Vector3.Distance(GridMainObject.transform.localPosition, FinishPosition) > 0.1f)
			{
				// The factor rises each frame and each step starts from the current value, so the
				// approach speeds up; after 5 seconds the factor reaches 1 and the grid lands on
				// the target.
				GridMainObject.transform.localPosition = Vector3.Lerp(GridMainObject.transform.localPosition, FinishPosition, currentTime / 5);
				GridMainObject.transform.localScale = Vector3.Lerp(GridMainObject.transform.localScale, FinishSize, currentTime / 5);
				currentTime += Time.deltaTime;
				yield return null;
			}

			DarkGridBack.SetActive(false);
			Finish.Show(MistakesCount, CurrencyOnLevel, world, level);
		}
	}
}
