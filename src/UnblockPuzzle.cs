/*
 * Runs a sliding-block puzzle on a 9 by 6 grid: Awake builds the occupancy grids and spawns
 * thirteen blocks, onPlay attaches pictures and shows the puzzle, and Success fades it out once
 * the main block reaches the exit. On mouse-down a UnblockPuzzleBlock frees its own cells in map,
 * fills in pickedid, orient, count and pick_block, and calls PickSBlock, which marks in move_map
 * the cells the block can slide through along its axis. While the button is held, Update turns the
 * mouse into a grid cell and MoveFake moves the block's anchor there if its whole footprint is
 * free and reachable. Releasing, or dragging off the field, calls Clean, which wipes move_map and
 * writes the block back into map at its last anchor.
 */
using UnityEngine;

public class UnblockPuzzle : Gameplay
{
	[Header("Unblock Puzzle")]
	public GameObject[] picturesNew;

	public float width = 1.28f;  // масштаб по ширине
	public float height = 1.28f; // масштаб по высоте
	private int game_width = 9;  // ширина поля(квадраты)
	private int game_height = 6; // высота поля (квадраты)
	public Sprite[] spr = new Sprite[16]; // спрайты блоков
	/// <summary>
	/// Starts at 1, so slot 0 of SBlock_obj, SBlock_pos and SBlock_pic is never filled; each
	/// NewBlock call uses the current value as the block's id, main block included, then increments
	/// it.
	/// </summary>
	private int id = 1;  // счётчик для размещения не main-блоков
	/// <summary>
	/// con1 covers the up or right scan and con2 the down or left scan; PickSBlock clears one when
	/// its start test fails and resets both to true before returning.
	/// </summary>
	private bool con1 = true;  // условие для Pick
	private bool con2 = true;  // условие для Pick
	/// <summary>
	/// Local centre of each block, [id, 0] for x and [id, 1] for y, computed once in NewBlock.
	/// </summary>
	private float[,] SBlock_pic = new float[100, 100]; // позиции блоков для размещения
	/// <summary>
	/// [id, 0] and [id, 1] hold the anchor cell: the leftmost cell of a horizontal block or the top
	/// cell of a vertical one; the block copies its current cell back here on each pick.
	/// </summary>
	public int[,] SBlock_pos = new int[100, 100]; // позиции блоков в белом виде
	/// <summary>
	/// Fourteen slots for ids 1 to 13; slot 0 stays null and onPlay skips it.
	/// </summary>
	private GameObject[] SBlock_obj = new GameObject[14];  // массив размещённых объектов блоков

	[Header("Sounds")]
	public AudioClip soundTake;              // звук "взятия" блока
	public AudioClip soundRelease;           // звук при "броске" блока
	public AudioClip[] soundsMusicalInstruments; // набор "музыкальных инструментов"

	public GameObject freeBlock;
	public GameObject mainBlock; // прототипы 
	public GameObject SBlock_1x2;
	public GameObject SBlock_1x3;
	public GameObject SBlock_3x1;
	public GameObject SBlock_2x1;
	public GameObject Main_win;
	public GameObject Right_wall;
	public GameObject Left_wall;
	public GameObject Bot_wall;
	public GameObject C_LT;
	public GameObject C_LB;
	public GameObject C_RT;
	public GameObject C_RB;
	public GameObject floor;
	public GameObject door;
	public GameObject window;
	private GameObject blockPrototype;  // переменная для проигрывания наборов блоков

	public bool mousedown; // взят ли блок (передаётся в блок)
	private int actx; // позиция x якоря 
	private int acty; // позиция y якоря
	/// <summary>
	/// Static, so every block sees the same value; a block ignores mouse-down while it is 1, which
	/// allows one drag at a time.
	/// </summary>
	public static int picked = 0; // выбран ли блок (для проверки)
	public int pickedid = 0; // индекс выбранного блока
	public int orient; // ориентация выбранного блока
	public int count; // плотность выбранного блока
	public GameObject[,] block; // все блоки
	public int mainposx = 0; // позиция x main-блока
	public int mainposy = 0; // позиция y main-блока
	/// <summary>
	/// Sized (game_width + 3) by (game_height + 3); Awake leaves index 0 and the last index on each
	/// axis at 0, so the unbounded scans in PickSBlock stop at that outer ring.
	/// </summary>
	public int[,] map;  // карта поля непередвигаемых блоков
        // 0 - стена
        // 2 - освобождена
        // 3 - занята целиком
        // 5 - за рамкой поля
	public int[,] move_map; // карта поля передвигаемых блоков
	public float pick_posx; // координаты для размещения линии
	public float pick_posy; // координаты для размещения линии
	/// <summary>
	/// Which cell of the picked block was grabbed, counted from the anchor: rightward for
	/// horizontal blocks, downward for vertical ones; MoveFake uses it to turn the mouse cell back
	/// into an anchor.
	/// </summary>
	public int pick_block; // части поля, занятые выбранным блоком
	public LineRenderer lineRenderer; // линия, вытягивающите блок
	public bool line1; // принимает значение истины при захвате блока для того, чтобы отрисовать линию
	public float linex; // коорд x линии
	public float liney; // коорд y линии
	private Vector2 mousepos; // позиция мыши
	public float[] linepos = new float[4]; // координаты отрезка
        // 0 - x min
        // 1 - y min
        // 2 - x max
        // 3 - y max
	public static int exit = 8; // верхний блок
	public string HintPuzzleRu;
	public string HintPuzzleEn;

    bool isSuccess = false;


    public override void onPlay()
    {
        // Fast-forward skips the picture setup and appearance and completes at once.
        if (isFastForward)
        {
            Complete();
            return;
        }

        // найти куда лепить картинку
        for (int i = 0, picture = 0; i < SBlock_obj.Length && picture < picturesNew.Length; i++)
        {
            // Pictures go in order to non-null slots, so the first one lands on block 1, the main
            // block; the loop ends when either array runs out.
            GameObject squre = SBlock_obj[i];
            if (squre == null)
                continue;

            GameObject pic = picturesNew[picture];
            picture++;
            // Local position and scale are saved before reparenting and restored after, so each
            // picture keeps those values relative to its new block rather than its old world
            // placement.
            Vector3 position = pic.transform.localPosition;
            Vector3 scale = pic.transform.localScale;

            pic.transform.parent = squre.transform;
            pic.GetComponent<SpriteRenderer>().sortingLayerID = squre.GetComponent<SpriteRenderer>().sortingLayerID;
            // Five orders above the block on the same layer, so the picture draws over it.
            pic.GetComponent<SpriteRenderer>().sortingOrder = squre.GetComponent<SpriteRenderer>().sortingOrder + 5;
            pic.transform.localPosition = position;
            pic.transform.localScale = scale;

            // Slot 1 is the main block from the first NewBlock call; its own sprite is hidden so
            // only its picture shows.
            switch (i)
            {
                case 1:
                    squre.GetComponent<SpriteRenderer>().enabled = false;
                    break;
            }
        }

	    // onComplete reverses this with SetBlock(false).
	    GameObject.Find("Goal").GetComponent<Goal>().SetBlock(true);

        gameObject.SetActive(true);
        // Fades in over one second, then calls AppearanceFinish, which does nothing.
        StandardAnimations.DoAppearance(gameObject, 1f, "AppearanceFinish", false);
    }

	public void AppearanceFinish()
	{
	}

    public override void onComplete()
    {
        gameObject.SetActive(false);

        GameObject.Find("Goal").GetComponent<Goal>().SetBlock(false);
    }


    public void Success()
    {
        // The block's Update calls this every frame while the main block stays at the exit, so the
        // flag keeps the sound and vanish from repeating.
        if (isSuccess)
            return;
        isSuccess = true;

        Sound.Instance.Play(completeSound, 1f);
        isPlayComplete = false;
        // Complete runs when the one-second vanish ends.
        StandardAnimations.DoVanishing(gameObject, 1f, "Complete", false);
    }



	void Awake()
	{
        base.Awake();

        lineRenderer = gameObject.AddComponent<LineRenderer>(); // добавление линии
        lineRenderer.SetWidth(0.05f, 0.05f); // ширина линии
        lineRenderer.material.color = Color.black;

        // Three extra indexes per axis give a wall ring around the 1-based field plus one spare
        // column and row.
        map = new int[game_width + 3, game_height + 3]; // (меньше)
        move_map = new int[game_width + 3, game_height + 3]; // (меньше)
        block = new GameObject[game_width + 3, game_height + 3]; // (меньше)
        // move_map starts as 5 everywhere; the inner area is then set to 0.
        for (int j = 0; j <= game_height + 2; j++)
        {
            for (int i = 0; i <= game_width + 2; i++)
            {
                move_map[i, j] = 5;
            }
        }
        // Also covers column game_width + 1 and row game_height + 1, so map lists them as free;
        // PickSBlock's upper bounds keep scans out of them.
        for (int j = 1; j <= game_height + 1; j++)
        {
            for (int i = 1; i <= game_width + 1; i++)
            {
                map[i, j] = 2;
                move_map[i, j] = 0;
            }
        }

        // Arguments are anchor x, anchor y, length, orientation (0 horizontal, 1 vertical), sprite
        // index and main flag; only this call makes the main block, two cells wide on row 4.
        NewBlock(2, 4, 2, 0, 0, 1);
        NewBlock(1, 6, 3, 1, 1);
        NewBlock(1, 1, 3, 0, 3);
        NewBlock(2, 3, 2, 0, 4);
        NewBlock(2, 6, 3, 0, 5);
        NewBlock(4, 3, 3, 0, 6);
        NewBlock(4, 2, 2, 1, 7);
        NewBlock(6, 6, 3, 1, 8);
        NewBlock(7, 6, 3, 0, 9);
        NewBlock(7, 3, 2, 1, 10);
        NewBlock(9, 5, 2, 1, 12);
        NewBlock(7, 1, 2, 0, 13);
        NewBlock(9, 2, 2, 1, 14);

        // Blocks were parented before this move, so offsetting the puzzle from the camera centre
        // carries them along.
        Vector2 cameraPos = Camera.main.ViewportToWorldPoint(new Vector2(0.5f, 0.5f));

        this.transform.position = -new Vector2(4.47f, 2.83f) + cameraPos;

		// Hidden until onPlay activates it.
		gameObject.SetActive(false);
	}

	void NewBlock(int x, // дефолтная позиция по x
	              int y, // дефолтная позиция по y
	              int length, // плотность
	              int orientation, // ориентация
	              int spr_id,
	              int isMain = 0) // main block, if yes - 1, if no - 0
	{
		SBlock_pos[id, 0] = x;
		SBlock_pos[id, 1] = y;

		if (orientation == 1)
		{
			if (length == 2)
			{
				// Cell k is centred at (k - 1) × size, so a vertical pair on rows y and y - 1 is
				// centred at height × (y - 1.5); for y = 6 that is 5.76.
				SBlock_pic[id, 0] = -width + width * SBlock_pos[id, 0];
				SBlock_pic[id, 1] = -1.5f * height + height * SBlock_pos[id, 1];

				blockPrototype = SBlock_1x2;
				map[x, y] = 3;
				map[x, y - 1] = 3;
			}
			if (length == 3)
			{
				SBlock_pic[id, 0] = -width + width * SBlock_pos[id, 0];
				SBlock_pic[id, 1] = -2f * height + height * SBlock_pos[id, 1];

				blockPrototype = SBlock_1x3;
				map[x, y] = 3;
				map[x, y - 1] = 3;
				map[x, y - 2] = 3;
			}
		}

		if (orientation == 0)
		{
			if (length == 2)
			{
				SBlock_pic[id, 0] = -width + width * SBlock_pos[id, 0] + width / 2;
				SBlock_pic[id, 1] = -height + height * SBlock_pos[id, 1];

				blockPrototype = SBlock_2x1;
				map[x, y] = 3;
				map[x + 1, y] = 3;
			}
			if (length == 3)
			{
				// Three cells x to x + 2 centre on the middle one, width × x; for x = 4 that is
				// 5.12.
				SBlock_pic[id, 0] = width * SBlock_pos[id, 0];
				SBlock_pic[id, 1] = -height + height * SBlock_pos[id, 1];

				blockPrototype = SBlock_3x1;
				map[x, y] = 3;
				map[x + 1, y] = 3;
				map[x + 2, y] = 3;
			}
		}

		// The main block keeps its shape-based position and map cells and only swaps the
		// prototype.
		if (isMain != 0)
		{
			blockPrototype = mainBlock;
		}

        SBlock_obj[id] = Instantiate(blockPrototype, new Vector2(SBlock_pic[id, 0], SBlock_pic[id, 1]), Quaternion.identity) as GameObject; // экземлярноо наложение блока
		SBlock_obj[id].transform.parent = transform;

        SBlock_obj[id].GetComponent<UnblockPuzzleBlock>().generate = this; // обращение к внешнему скрипту
		SBlock_obj[id].GetComponent<UnblockPuzzleBlock>().posx = x; // штраф доп позиция по x
		SBlock_obj[id].GetComponent<UnblockPuzzleBlock>().posy = y; // штраф доп позиция по y
	    // Indexed by id, so soundsMusicalInstruments needs more than 13 entries for these calls.
	    SBlock_obj[id].GetComponent<UnblockPuzzleBlock>().soundTake = soundsMusicalInstruments[id];

		if (isMain != 0)
		{
            SBlock_obj[id].GetComponent<UnblockPuzzleBlock>().main = true;
		}

		// spr_id is ignored for the main block.
		if (isMain == 0)
		{
			SBlock_obj[id].GetComponent<SpriteRenderer>().sprite = spr[spr_id];
		}

        SBlock_obj[id].GetComponent<UnblockPuzzleBlock>().mainID = id;
        SBlock_obj[id].GetComponent<UnblockPuzzleBlock>().count = length;
        SBlock_obj[id].GetComponent<UnblockPuzzleBlock>().orient = orientation;

        // The collider lets OnMouseOver and OnMouseExit fire on the block, which gate its pick.
        SBlock_obj[id].AddComponent<BoxCollider2D>();

		id++;
	}

	public void PickSBlock() //алгоритм, запускаемый при нажатии и отпускании клавиши мыши
	{
		picked = 1; // объект выбран
		// The anchor starts at the block's current cell; MoveFake updates it and Clean writes it
		// back.
		actx = SBlock_pos[pickedid, 0]; // якорь - там, где блок стоит
		acty = SBlock_pos[pickedid, 1];
		if (orient == 1)
		{
			//кардинально вверх (по y)
			for (int n = 0; n <= 100; n++) // итерация "приращение"  по y
			{
				// Scans up from the anchor itself, marking each free cell as reachable; the
				// game_height bound keeps it out of row game_height + 1.
				if (map[SBlock_pos[pickedid, 0], SBlock_pos[pickedid, 1] + n] == 2 && SBlock_pos[pickedid, 1] + n <= game_height)
				{
					move_map[SBlock_pos[pickedid, 0], SBlock_pos[pickedid, 1] + n] = 1;
					// выделяем пустое пространство
				}
				else
				{
					// Tests the anchor cell, not the scanned cell, so con1 is cleared only when
					// the anchor itself is occupied.
					if (map[SBlock_pos[pickedid, 0], SBlock_pos[pickedid, 1]] != 2)
					{
						// попали в стену
						con1 = false; // заблочили 1
						break;        // остановили итерацию
					}
					else // если дошли до конца
					{
						break; // прервали итерацию
					}

				}
			}
			// кардинально вниз (по -y)
			for (int n = 1; n <= 100; n++)
			{
				// No upper bound: the scan stops on row 0 of map, which stays 0.
				if (map[SBlock_pos[pickedid, 0], SBlock_pos[pickedid, 1] - n] == 2)
				{
					move_map[SBlock_pos[pickedid, 0], SBlock_pos[pickedid, 1] - n] = 1;
				}
				else
				{
					// Tests the cell just below the anchor, which for a vertical block is its own
					// second cell.
					if (map[SBlock_pos[pickedid, 0], SBlock_pos[pickedid, 1] - 1] != 2)
					{
						// попали в стену
						con2 = false; // "переключили" выборку
						break;        // остановили итерацию
					}
					else // если дошли до конца
					{
						break; // прервали итерацию дальнейшую распаковку
					}
				}
			}
			// picked ends as 0 only when both directions were flagged; the flags are reset either
			// way.
			if (!con1 && !con2)
			{
				picked = 0; // нифига не сдвинется
				con1 = true; // значения по дефолту
				con2 = true;
			}
			else if (con1 || con2)
			{
				picked = 1; // сдвинется
				con1 = true;
				con2 = true;
			}
		}

		if (orient == 0)
		{
			// вправо (по x)
			for (int n = 0; n <= 100; n++)
			{
				// Same scan along the row; the game_width bound stops it before column game_width
				// + 1.
				if (map[SBlock_pos[pickedid, 0] + n, SBlock_pos[pickedid, 1]] == 2 && SBlock_pos[pickedid, 0] + n <= game_width)
				{
					move_map[SBlock_pos[pickedid, 0] + n, SBlock_pos[pickedid, 1]] = 1;
				}
				else
				{
					if (map[SBlock_pos[pickedid, 0], SBlock_pos[pickedid, 1]] != 2)
					{
						// попали в стену
						con1 = false;
						break;
					}
					else // если дошли до конца
					{
						break; // прервали итерацию
					}

				}
			}
			for (int n = 1; n <= 100; n++)
			{
				// Stops on column 0 of map, which stays 0.
				if (map[SBlock_pos[pickedid, 0] - n, SBlock_pos[pickedid, 1]] == 2)
				{
					move_map[SBlock_pos[pickedid, 0] - n, SBlock_pos[pickedid, 1]] = 1;
				}
				else
				{
					if (map[SBlock_pos[pickedid, 0] - 1, SBlock_pos[pickedid, 1]] != 2)
					{
						// попали в стену
						con2 = false;
						break;
					}
					else // если дошли до конца
					{
						break;
					}
				}
			}

			if (!con1 && !con2)
			{
				picked = 0; // нифига не сдвинется
				con1 = true;
				con2 = true;
			}
			else if (con1 || con2)
			{
				picked = 1; // сдвинется
				con1 = true;
				con2 = true;
			}
		}
	}

	void Clean()
	{
		// PickSBlock never marks cells past game_width or game_height, so clearing the field
		// removes every mark.
		for (int j = 1; j <= game_height; j++)
		{
			for (int i = 1; i <= game_width; i++)
			{
				move_map[i, j] = 0;
			}
		}

		// Re-occupies the footprint at the last accepted anchor, undoing the freeing done on pick;
		// orient and count still hold the picked block's values.
		if (orient == 0)
		{
			if (count == 2)
			{
				map[actx, acty] = 3;
				map[actx + 1, acty] = 3;
			}
			if (count == 3)
			{
				map[actx, acty] = 3;
				map[actx + 1, acty] = 3;
				map[actx + 2, acty] = 3;
			}
		}
		if (orient == 1)
		{
			if (count == 2)
			{
				map[actx, acty] = 3;
				map[actx, acty - 1] = 3;
			}
			if (count == 3)
			{
				map[actx, acty] = 3;
				map[actx, acty - 1] = 3;
				map[actx, acty - 2] = 3;
			}
		}
	}

	void ShowMap()
	{
		string tmp;
		Debug.ClearDeveloperConsole();
		// Top row first so the output matches the screen layout; columns 0 to game_width + 1.
		for (int j = game_height + 1; j >= 0; j--)
		{
			tmp = string.Empty;
			for (int i = 0; i <= game_width + 1; i++)
			{
				tmp = tmp + "_" + map[i, j];
			}
			Debug.Log(tmp);
		}
	}

	void ShowMoveMap()
	{
		string tmp;
		Debug.ClearDeveloperConsole();
		for (int j = game_height + 1; j >= 0; j--)
		{
			tmp = string.Empty;
			for (int i = 0; i <= game_width + 1; i++)
			{
				tmp = tmp + "_" + move_map[i, j];
			}
			Debug.Log(tmp);
		}
	}

	/// <summary>
	/// If no branch matches, the anchor and block stay where they were.
	/// </summary>
	public void MoveFake(int x, int y)
	{
		// Vertical blocks replace the mouse column with their own, so they only move up and down;
		// horizontal blocks below likewise keep their row.
		if (orient == 1)
		{
			// при движении союзника сталкиваемся с неуязвимой чушью с проверкой верхушек
			x = SBlock_obj[pickedid].GetComponent<UnblockPuzzleBlock>().posx;

			// The anchor is y + pick_block, and every footprint cell must be 2 in map and 1 in
			// move_map; a three-cell block grabbed in the middle (pick_block 1) with the mouse on
			// row 4 needs rows 3, 4 and 5 and anchors at 5.
			if (count == 2 && map[x, y - 1] == 2 && map[x, y] == 2 && pick_block == 0 && move_map[x, y] == 1 && move_map[x, y - 1] == 1)
			{
				// Setting posy moves the sprite, since the block's Update steps toward that cell;
				// actx and acty keep the anchor for Clean.
				SBlock_obj[pickedid].GetComponent<UnblockPuzzleBlock>().posy = y;
				actx = x;
				acty = y;
			}
			else if (count == 2 && map[x, y + 1] == 2 && map[x, y] == 2 && pick_block == 1 && move_map[x, y + 1] == 1 && move_map[x, y] == 1)
			{
				SBlock_obj[pickedid].GetComponent<UnblockPuzzleBlock>().posy = y + 1;
				actx = x;
				acty = y + 1;
			}

			if (count == 3 && map[x, y - 1] == 2 && map[x, y - 2] == 2 && map[x, y] == 2 && pick_block == 0 && move_map[x, y - 1] == 1 && move_map[x, y - 2] == 1 && move_map[x, y] == 1)
			{
				SBlock_obj[pickedid].GetComponent<UnblockPuzzleBlock>().posy = y;
				actx = x;
				acty = y;
			}
			else if (count == 3 && map[x, y - 1] == 2 && map[x, y] == 2 && map[x, y + 1] == 2 && pick_block == 1 && move_map[x, y - 1] == 1 && move_map[x, y] == 1 && move_map[x, y + 1] == 1)
			{
				SBlock_obj[pickedid].GetComponent<UnblockPuzzleBlock>().posy = y + 1;
				actx = x;
				acty = y + 1;
			}
			else if (count == 3 && map[x, y + 1] == 2 && map[x, y] == 2 && map[x, y + 2] == 2 && pick_block == 2 && move_map[x, y + 1] == 1 && move_map[x, y] == 1 && move_map[x, y + 2] == 1)
			{
				SBlock_obj[pickedid].GetComponent<UnblockPuzzleBlock>().posy = y + 2;
				actx = x;
				acty = y + 2;
			}
		}

		if (orient == 0)
		{
			// при движении союзника сталкиваемся с неуязвимой чушью с проверкой верхушек
			y = SBlock_obj[pickedid].GetComponent<UnblockPuzzleBlock>().posy;

			// The anchor is x - pick_block; a pair grabbed on its right cell (pick_block 1) with
			// the mouse on column 6 checks columns 5 and 6 and anchors at 5.
			if (count == 2 && map[x + 1, y] == 2 && map[x, y] == 2 && pick_block == 0 && move_map[x + 1, y] == 1 && move_map[x, y] == 1)
			{
					SBlock_obj[pickedid].GetComponent<UnblockPuzzleBlock>().posx = x;
				actx = x;
				acty = y;
			}
			else if (count == 2 && map[x - 1, y] == 2 && map[x, y] == 2 && pick_block == 1 && move_map[x - 1, y] == 1 && move_map[x, y] == 1)
			{
					SBlock_obj[pickedid].GetComponent<UnblockPuzzleBlock>().posx = x - 1;
				actx = x - 1;
				acty = y;
			}

			if (count == 3 && map[x + 1, y] == 2 && map[x + 2, y] == 2 && map[x, y] == 2 && pick_block == 0 && move_map[x + 1, y] == 1 && move_map[x + 2, y] == 1 && move_map[x, y] == 1)
			{
					SBlock_obj[pickedid].GetComponent<UnblockPuzzleBlock>().posx = x;
				actx = x;
				acty = y;
			}
			else if (count == 3 && map[x - 1, y] == 2 && map[x, y] == 2 && map[x + 1, y] == 2 && pick_block == 1 && move_map[x - 1, y] == 1 && move_map[x, y] == 1 && move_map[x + 1, y] == 1)
			{
					SBlock_obj[pickedid].GetComponent<UnblockPuzzleBlock>().posx = x - 1;
				actx = x - 1;
				acty = y;
			}
			else if (count == 3 && map[x - 1, y] == 2 && map[x, y] == 2 && map[x - 2, y] == 2 && pick_block == 2 && move_map[x - 1, y] == 1 && move_map[x, y] == 1 && move_map[x - 2, y] == 1)
			{
					SBlock_obj[pickedid].GetComponent<UnblockPuzzleBlock>().posx = x - 2;
				actx = x - 2;
				acty = y;
			}
		}
	}

	void Update()
	{
		mousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition); // позиция мыши в мире
		mousepos -= new Vector2(transform.position.x, transform.position.y) ;
		// The half-cell shift makes Ceil(pos / width) give the 1-based cell: cell 4's centre at
		// 3.84 becomes 4.49, and 4.49 / 1.28 = 3.51 rounds up to 4.
		mousepos.x += 0.65f;
		mousepos.y += 0.65f;

		// Debug keys: A prints map and S prints move_map.
		if (Input.GetKeyUp(KeyCode.A))
		{
			ShowMap();
		}

		if (Input.GetKeyUp(KeyCode.S))
		{
			ShowMoveMap();
		}

		if (mousedown && picked == 1) {
			// Leaving the field while dragging drops the block at its last accepted anchor, like a
			// release.
			if ((int)(Mathf.Ceil(mousepos.x / width)) <= 0 || (int)(Mathf.Ceil(mousepos.x / width)) >= game_width + 1 || (int)(Mathf.Ceil(mousepos.y / height)) <= 0 || (int)(Mathf.Ceil(mousepos.y / height)) >= game_height + 1) {
				picked = 0;
				mousedown = false;
				Clean ();

				if (!SBlock_obj [pickedid].GetComponent <UnblockPuzzleBlock>().main) {
					SBlock_obj [pickedid].GetComponent <Animation> ().Play ("Drop");
					Sound.Instance.Play (soundRelease, 1f);
				}
				// Returns the block to order 1 after the pick raised it to 5.
				SBlock_obj [pickedid].GetComponent <Renderer> ().sortingOrder = 1;
			} else {
				MoveFake ((int)(Mathf.Ceil (mousepos.x / width)), (int)(Mathf.Ceil (mousepos.y / height)));
			}

		}

		// Without Clean here the block's cells would stay free in map for the next pick.
		if (Input.GetMouseButtonUp(0) && picked == 1)
		{
			picked = 0;
			mousedown = false;
			Clean();

			if (!SBlock_obj [pickedid].GetComponent <UnblockPuzzleBlock>().main) {
				SBlock_obj [pickedid].GetComponent <Animation> ().Play ("Drop");
				Sound.Instance.Play (soundRelease, 1f);
			}
			SBlock_obj [pickedid].GetComponent <Renderer> ().sortingOrder = 1;
		}
	}
}
