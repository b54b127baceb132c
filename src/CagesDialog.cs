/*
 * Builds a grid of cage cells and configures them for three uses: the room list (InitView), the
 * default-room editor (InitEditView), and choosing a target room (InitSwitchCageView), where the
 * click handler is picked by the friend, bird, egg or item flag. Cells are created once into
 * cageCells and reused by InitView and InitEditView, while InitSwitchCageView destroys and
 * rebuilds them on every call. A cell's position j is also its index into cageLevelsList, so that
 * list must be at least as long as the cell count. Hide turns the cell colliders off, and
 * OnTweenComplete turns them back on.
 */
using System.Collections;
using System.Collections.Generic;
using data;
using UnityEngine;
using util;
using DG.Tweening;
using manager;

public class CagesDialog : Dialog
{
	/// <summary>
	/// Grid limits used by ChnangePanelSize: at most four cells per row, and up to four rows before
	/// the scroll area is switched on.
	/// </summary>
	public const int cellsPerLine = 4;
	public const int maxLines = 4;

	public UILabel title;
	public GameObject gridView;
	private UIGrid uiGrid;
	public GameObject cageCellPrefab;
	public UIPanel cageScrollView;
	/// <summary>
	/// Cell components in grid order; position j stands for cage j.
	/// </summary>
	private IList<CageCell> cageCells = new List<CageCell>();
	public UIWidget background;
	public GameObject switchScrollArea;
	/// <summary>
	/// Background size captured on the first InitSwitchCageView call; every ChnangePanelSize
	/// computation starts from it.
	/// </summary>
	private Vector2 backDefaultSize;
	/// <summary>
	/// Left at its default of 0 in this code, so it adds no width, while AdditionalBgHeight adds
	/// 266 to every computed height.
	/// </summary>
	int AdditionalBgWidth;
	int AdditionalBgHeight = 266;
	private CageCell cageCell;
	public UIButton editBtn;
	public Camera uiCamera;
	public UISprite editDesc;
	private bool isEditMode;
	public bool isCageDialog;
	/// <summary>
	/// True until CreateCageCells first runs; InitView uses it to build the cells once, and
	/// InitSwitchCageView uses it to record the background size once.
	/// </summary>
	bool firstTime = true;

	private static readonly string CAGE_NORMAL = "cage_normal";
	private static readonly string CAGE_PLUS = "cage_plus";
	private static readonly string CAGE_NORMAL_SELECTED = "cage_normal_selected";
	private static readonly string CAGE_LOCK = "cage_lock";
	private static readonly string CAGE_DEFAULT_BG_ACTIVE = "defaultBtnActivated";
	private static readonly string CAGE_DEFAULT_BG_DEACTIVE = "defaultBtnDeactivated";

	/// <summary>
	/// Static, so the value is shared across dialogs and kept after the dialog closes; each
	/// InitSwitchCageView call overwrites it.
	/// </summary>
	public static BirdData dogData { get; set; }

	void Start()
	{
		
	}

	public override void InitDialogMode()
	{
		dialogModes.Add(MODE_TYPE_FORCE_SHOW);
	}

	/// <summary>
	/// Appends cagesCount new cell instances under gridView without removing the old ones, so
	/// callers either clear first, as InitSwitchCageView does, or call it once, as InitView does.
	/// </summary>
	public void CreateCageCells(int cagesCount)
	{
		uiGrid = gridView.GetComponent<UIGrid>();
		for (int i = 0; i < cagesCount; i++)
		{
			cageCells.Add(NGUITools.AddChild(gridView, cageCellPrefab).GetComponent<CageCell>());
		}
		firstTime = false;
	}

    public override void Show()
    {
		base.Show();

		if (isCageDialog)
		{
			// The edit button appears only once the user level reaches showEditCageLevel, and the
			// edit description starts hidden.
			if (DataManager.GetInstanse().userData.level >= DataManager.GetInstanse().userData.configData.showEditCageLevel)
			{
				editBtn.gameObject.SetActive(true);
			} else
			{
				editBtn.gameObject.SetActive(false);
			}
			editDesc.gameObject.SetActive(false);
			// Each Show adds the edit handler again; EventDelegate.Add skips one already listed,
			// so one tap runs the toggle once.
			EventDelegate.Add(editBtn.onClick, delegate() {
				// Toggles edit mode. From normal mode, InitEditView gets false and shows the
				// default-room buttons, and this handler then shows the description and sets the
				// flag. From edit mode, InitEditView gets true, hides them and clears the flag
				// itself.
				if (!isEditMode)
				{
					InitEditView(DataManager.GetInstanse().userData.cages,
					             DataManager.GetInstanse().userData.level,
					             DataManager.GetInstanse().userData.curCage,
					             DataManager.GetInstanse().userData.configData.cageLevelsList.Count, isEditMode);
					editDesc.gameObject.SetActive(true);
					isEditMode = true;
				} else
				{
					InitEditView(DataManager.GetInstanse().userData.cages,
								 DataManager.GetInstanse().userData.level,
								 DataManager.GetInstanse().userData.curCage,
								 DataManager.GetInstanse().userData.configData.cageLevelsList.Count, isEditMode);
				}
			});
		}

		// The scroll view returns to its start on each show.
		cageScrollView.GetComponent<UIScrollView>().ResetPosition();
		setTitle(StringsConstants.ROOMS.ToUpper());
    }

	public void InitView(IList<CageData> cagesData, bool showAddLock, int userLevel, int cageIndex, int cagesCount)
	{
		// Cells are built on the first call only; later calls reuse them, so the first cagesCount
		// fixes the cell count.
		if (firstTime)
		{
			CreateCageCells(cagesCount);
		}

		int curCagesCount;
		curCagesCount = cagesData.Count;
		IList<CageLevelData> cageConfigs = DataManager.GetInstanse().userData.configData.cageLevelsList;
		bool temp = false;

		for (int j = 0; j < cageCells.Count; j++)
		{
			cageCells[j].gameObject.SetActive(true);
			cageCell = cageCells[j];
			// Old click handlers are removed before new ones are added, so repeated InitView calls
			// don't stack them.
			cageCell.GetComponent<UIButton>().onClick.Clear();
			// Owned cages keep their own index, and every unowned cell gets the owned count, which
			// is the next cage to buy. With 3 owned cages, cells 3, 4 and 5 all get index 3.
			cageCell.index = (j < curCagesCount) ? j : curCagesCount;

			CageLevelData cageLevel = cageConfigs[j];

			if (j < curCagesCount)
			{
				cageCell.LockedLevel.enabled = temp;
				cageCell.BirdCount.enabled = !temp;

				CageData cageData = cagesData[j];
				cageCell.cageData = cageData;
				cageCell.setBirdCount(cageData.getCageBigBirdsCount(j));

				cageCell.InitTextures(false);

				// The current cage is highlighted and gets no click handler; every other owned
				// cage switches to itself on tap.
				if (j == cageIndex)
				{
					cageCell.cageBtn.normalSprite = CAGE_NORMAL_SELECTED;
					cageCell.HideAddRoomContainer();
					cageCell.ShowRoomNameBg();
					cageCell.HideGoContainer();
					cageCell.curRuumBg.gameObject.SetActive(true);
				} else
				{
					cageCell.ShowGoContainer();
					cageCell.cageBtn.normalSprite = CAGE_NORMAL;
					cageCell.curRuumBg.gameObject.SetActive(false);
					cageCell.GetComponent<UIButton>().onClick.Add(new EventDelegate(cageCell.SwitchCageOnClick));
				}
				cageCell.setCageName(cageData.name);
				cageCell.LockedLevel.enabled = true;
				cageCell.canUpdate = true;
				// A collect button appears only for cages that have an entry in the collector's
				// budgetPerCage map.
				if (CurrencyCollectorFactory.instance.budgetPerCage.ContainsKey(j))
				{
					cageCell.ShowRoomCollectButton(CurrencyCollectorFactory.instance.budgetPerCage[j]);
				}
			}
			else
			{
				cageCell.LockedLevel.enabled = true;
				cageCell.BirdCount.enabled = temp;

				// With showAddLock, a cage above the user's level shows its unlock level;
				// otherwise it shows the buy price from its config. For example, user level 7
				// against a config level of 10 gives the lock, and against 5 gives the plus sprite
				// and price.
				if (showAddLock)
				{
					cageCell.cagesConfig = cageLevel;
					int level = cageLevel.level;
					if (userLevel < level)
					{
						cageCell.setLockedLevel(level);
						cageCell.level = level;
						cageCell.cageBtn.normalSprite = CAGE_LOCK;
						cageCell.HideTexturesContainer();
						cageCell.HideRoomNameBg();
					}
					else
					{
						cageCell.cageBtn.normalSprite = CAGE_PLUS;
						cageCell.ShowAddRoomContainer();
						cageCell.HideRoomNameBg();
						cageCell.price = cageConfigs[j].price;
						cageCell.cageBuyPrice.text = cageConfigs[j].price.ToString();
						cageCell.LockedLevel.enabled = false;
						cageCell.BirdCount.enabled = false;
					}

				}
				else
				{
					// Without showAddLock, the cell component is disabled but its object stays
					// active.
					cageCell.enabled = false;
				}

				// Every unowned cell, locked or buyable, opens ShowDialog on tap.
				cageCell.GetComponent<UIButton>().onClick.Add(new EventDelegate(cageCell.ShowDialog));
			}
			cageCell.initCageCell();
		}

		uiGrid.Reposition();
	}

	/// <summary>
	/// Only the set-default controls change here; taps on the cells keep the handlers that InitView
	/// set. cageCells must already exist.
	/// </summary>
	public void InitEditView(IList<CageData> cagesData, int userLevel, int cageIndex, int cagesCount, bool editMode)
	{
		int curCagesCount;
		curCagesCount = cagesData.Count;
		IList<CageLevelData> cageConfigs = DataManager.GetInstanse().userData.configData.cageLevelsList;
		bool temp = false;

		for (int j = 0; j < cageCells.Count; j++)
		{
			cageCells[j].gameObject.SetActive(true);
			cageCell = cageCells[j];
			cageCell.canUpdate = false;
			cageCell.setDefaultBtn.GetComponent<UIButton>().onClick.Clear();
			cageCell.index = (j < curCagesCount) ? j : curCagesCount;

			CageLevelData cageLevel = cageConfigs[j];
			if (j < curCagesCount)
			{
				if (j == cageIndex)
				{
					cageCell.defaultBtnBg.spriteName = CAGE_DEFAULT_BG_ACTIVE;
				} else
				{
					cageCell.defaultBtnBg.spriteName = CAGE_DEFAULT_BG_DEACTIVE;
				}
				cageCell.LockedLevel.enabled = temp;
				cageCell.BirdCount.enabled = !temp;

				CageData cageData = cagesData[j];
				cageCell.cageData = cageData;
				cageCell.setBirdCount(cageData.getCageBigBirdsCount(j));

				// Cage 0 never gets a set-default button.
				if (j != 0)
				{
					cageCell.setDefaultBtn.gameObject.SetActive(true);
					cageCell.setDefaultBtn.GetComponent<UIButton>().onClick.Add(new EventDelegate(cageCell.SetDefaultCage));
				}
				cageCell.setCageName(cageData.name); 
				cageCell.LockedLevel.enabled = true;
			}

			// editMode is the state before the tap. When true, it closes edit mode, hiding each
			// default background and the description and clearing isEditMode; when false, the
			// backgrounds are shown.
			if (editMode)
			{
				cageCell.defaultBtnBg.gameObject.SetActive(false);
				editDesc.gameObject.SetActive(false);
				isEditMode = false;
			} else 
			{
				cageCell.defaultBtnBg.gameObject.SetActive(true);
			}

		}

	}

	public void InitSwitchCageView(IList<CageData> cagesData, int cageIndex, BirdData dogData, int cagesCount, bool isBirdSwitch, bool isFriendMode, bool isEggSwitch)
    {
		// Old cells are destroyed first and a fresh set of cagesCount cells is built, so each call
		// starts from an empty grid.
		ClearView();
		// Checked before CreateCageCells clears the flag, so the background size is recorded once,
		// before any ChnangePanelSize call resizes it.
		if (firstTime)
		{
			backDefaultSize = new Vector2(background.width, background.height);
		}

		CreateCageCells(cagesCount);

		int curCagesCount;
		curCagesCount = cagesData.Count;
        CagesDialog.dogData = dogData;

		// Loops to cagesCount rather than cageCells.Count; the two match because the cells were
		// just built from the same count.
		for (int j = 0; j < cagesCount; j++)
		{
			IList<CageLevelData> cageConfigs = DataManager.GetInstanse().userData.configData.cageLevelsList;
			CageLevelData cageLevel = cageConfigs[j];
			int level = cageLevel.level;

			cageCell = cageCells[j];
			cageCell.cageCellBg.enabled = true;
			cageCell.canUpdate = false;
			cageCell.GetComponent<UIButton>().onClick.Clear();
			cageCell.index = (j < curCagesCount) ? j : curCagesCount;

			if (j < curCagesCount)
			{
				cageCell.LockedLevel.enabled = true;
				cageCell.BirdCount.enabled = true;

				CageData cageData = cagesData[j];
				cageCell.cageData = cageData;
                if (Global.currentViewMode == Global.ViewMode.viewModeFriend)
                    cageCell.setBirdCount(cageData.GetFriendCageBigBirdsCount(j));
                else
				cageCell.setBirdCount(cageData.getCageBigBirdsCount(j));
				cageCell.setCageName(cageData.name);
				cageCell.ShowRoomNameBg();
				cageCell.InitTextures(isFriendMode);

				if (j == cageIndex)
				{
					cageCell.cageBtn.normalSprite = CAGE_NORMAL_SELECTED;
					cageCell.curRuumBg.gameObject.SetActive(true);
					cageCell.HideAddRoomContainer();
					cageCell.ShowRoomNameBg();
					cageCell.HideGoContainer();
				} else
				{
					cageCell.ShowMoveContainer();
					cageCell.cageBtn.normalSprite = CAGE_NORMAL;
					cageCell.curRuumBg.gameObject.SetActive(false);

					// Handler priority for the other owned cages: friend mode first, then bird,
					// then egg, with item as the fallback.
					if (isFriendMode)
					{
						cageCell.GetComponent<UIButton>().onClick.Add(new EventDelegate(cageCell.SwitchCageOnClick));
					}
					else if (isBirdSwitch)
					{
						cageCell.GetComponent<UIButton>().onClick.Add(new EventDelegate(cageCell.SwitchBirdCage));
					}
					else if (isEggSwitch)
					{
						cageCell.GetComponent<UIButton>().onClick.Add(new EventDelegate(cageCell.SwitchEggCage));
					}
					else
					{
						cageCell.GetComponent<UIButton>().onClick.Add(new EventDelegate(cageCell.SwitchItemCage));
					}
				}
			}
			else
			{
				cageCell.BirdCount.enabled = false;
				// Cages still above the user's level show their unlock level; reachable but
				// unowned cages are hidden, so only owned and locked cages remain in the grid.
				if (DataManager.GetInstanse().userData.level < level)
				{
					cageCell.LockedLevel.enabled = true;
					cageCell.setLockedLevel(level);
					cageCell.level = level;
				}
				else 
				{
					cageCell.gameObject.SetActive(false);
				}
			}
			cageCell.initCageCell();
		}

		uiGrid.Reposition();
    }

    /// <summary>
    /// Destroys count objects carrying Unity's default name for an instantiated cell, finding each
    /// one by name in the scene, one at a time.
    /// </summary>
    public void DeleteCageCellPrefabs(int count)
    {
		while (count != 0)
		{
			Object.DestroyImmediate(GameObject.Find("CageCell(Clone)"), true);
			count -= 1;
		}
    }

    /// <summary>
    /// Sizes the background to fit count cells, starting from backDefaultSize, which must already
    /// be recorded. gridWidth and gridHeight are the margins left over by a full 4x4 grid. For
    /// example, a 1000x900 default with 200x180 cells gives margins of 200 and 180. Then count 3
    /// gives 800 by 180+180+266 = 626, count 6 rounds up to 2 lines and gives 1000 by 806, and
    /// count 17 needs 5 lines, so the scroll area turns on and the height is 900+266 = 1166.
    /// </summary>
    public void ChnangePanelSize(int count)
    {
		cageCell = cageCells[0];
		int cageCellBgWidth = cageCell.cageCellBg.width;
        int cageCellBgHeight = cageCell.cageCellBg.height;
        int cageCellWidth = (int)uiGrid.cellWidth;
        int cageCellHeight = (int)uiGrid.cellHeight;
        int offsetX = cageCellWidth - cageCellBgWidth;
        int offsetY = cageCellHeight - cageCellBgHeight;
        int gridWidth = (int)backDefaultSize.x - cellsPerLine * cageCellWidth;
        int gridHeight = (int)backDefaultSize.y - maxLines * cageCellHeight;
        if (count <= cellsPerLine)
        {
			background.width = gridWidth + count * cageCellWidth + AdditionalBgWidth;
			background.height = gridHeight + cageCellHeight + AdditionalBgHeight;
        }
        else
        {
            int lines = (count%cellsPerLine != 0) ? count / cellsPerLine + 1 : count / cellsPerLine;
            background.width = (int)backDefaultSize.x + AdditionalBgWidth;
            if (lines <= maxLines)
            {
				background.height = gridHeight + lines * cageCellHeight + AdditionalBgHeight;
            }
            else
            {
                switchScrollArea.SetActive(true);
				background.height = (int)backDefaultSize.y + AdditionalBgHeight;
            }
        }

		// Places the grid so its first cell's centre sits half a margin plus half a cell in from
		// the background's left edge and down from its top, with the extra height pulling it down
		// by 266/1.75; the x term and the first y terms use integer division.
		gridView.transform.localPosition = new Vector3(gridWidth / 2 + cageCellWidth / 2 - background.width / 2 + AdditionalBgWidth / 2, background.height / 2 - gridHeight / 2 - cageCellHeight / 2 - AdditionalBgHeight / 1.75f);
    }

    public void setTitle(string text)
    {
        title.text = text;
    }
    public void OnTouchDrag()
    {
        
    }

    public void OnTouchUp()
    {
        
    }

	/// <summary>
	/// The list is emptied first, then the children are destroyed one by one; the loop relies on
	/// NGUITools.Destroy detaching each child at once, so childCount drops on every pass.
	/// </summary>
	public void ClearView()
	{
		cageCells.Clear();
		while (gridView.transform.childCount > 0)
		{
			NGUITools.Destroy(gridView.transform.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Colliders stay off from here until OnTweenComplete re-enables them, so cells can't be tapped
	/// in between, and edit mode is reset for the next Show.
	/// </summary>
	public override void Hide()
	{
		base.Hide();
		for (int i = 0; i <cageCells.Count; i++)
        {
			cageCells[i].boxCollider.enabled = false;
			if (cageCells[i].setDefaultBtn != null)
			{
				cageCells[i].setDefaultBtn.gameObject.SetActive(false);
			}
		}
		isEditMode = false;
	}

	public override void OnTweenComplete()
	{
		base.OnTweenComplete();
		for (int i = 0; i < cageCells.Count; i++)
		{
			cageCells[i].boxCollider.enabled = true;
		}
	}
    
}
