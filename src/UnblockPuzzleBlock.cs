using UnityEngine;

public class UnblockPuzzleBlock : MonoBehaviour
{
    public bool mouse; //проверка нахождения мыши над объектом
    public bool picked; //выбрать или нет, на всякий случай
    public UnblockPuzzle generate; //что генерируем
    public int mainID; //id точечного блока
    public int posx;
    public int posy;
    public float RealPosX; //коорд по x
    public float RealPosY; //коорд по y
    public int count; //плотность
    public int orient; //ориентация
    private int mainposx;
    private int mainposy;
    public bool main; //точечный блок, подмножество верхних - main = 0.
    public AudioClip soundTake;
    private Vector2 mousepos;

	void Start()
	{ //за раз меняет позиции так как розмигается на каждой итерации

		if (count == 2 && orient == 1)
		{
			RealPosX = -generate.width + generate.width * posx; //фактическая позиция не изменяется
			RealPosY = -1.5f * generate.height + generate.height * posy;
		}
		if (count == 3 && orient == 1)
		{
			RealPosX = -generate.width + generate.width * posx; //фактическая позиция не изменяется
			RealPosY = -2f * generate.height + generate.height * posy;
		}
		if (count == 2 && orient == 0)
		{
			RealPosX = -generate.width + generate.width * posx + generate.width / 2; //фактическая позиция не изменяется
			RealPosY = -generate.height + generate.height * posy;
		}
		if (count == 3 && orient == 0)
		{
			RealPosX = generate.width * posx; //фактическая позиция не изменяется
			RealPosY = -generate.height + generate.height * posy;
		}
	}

    void Update()
	{
        if (Mathf.RoundToInt(RealPosX) == UnblockPuzzle.exit && main)
        {
            generate.Success(); // переход в следующий блок
        }

		if (count == 2 && orient == 1)
		{
			float final = -1.5f * generate.height + generate.height * posy;

			if (RealPosY < final)
			{
				Vector2 newpos = transform.localPosition;
				newpos.y += 0.1f;
				transform.localPosition = newpos;
				RealPosY = newpos.y;
			} // кардинально приближаем объекты друг к другу

			if (RealPosY > final)
			{
				Vector2 newpos = transform.localPosition;
				newpos.y -= 0.1f;
				transform.localPosition = newpos;
				RealPosY = newpos.y;
			} // кардинально приближаем объекты друг к другу
		}

		if (count == 3 && orient == 1)
		{
			float final = -2f * generate.height + generate.height * posy;

			if (RealPosY < final)
			{
				Vector2 newpos = transform.localPosition;
				newpos.y += 0.1f;
				transform.localPosition = newpos;
				RealPosY = newpos.y;
			} // кардинально приближаем объекты друг к другу

			if (RealPosY > final)
			{
				Vector2 newpos = transform.localPosition;
				newpos.y -= 0.1f;
				transform.localPosition = newpos;
				RealPosY = newpos.y;
			} // кардинально приближаем объекты друг к другу
		}

		if (count == 2 && orient == 0)
		{
			float final = -generate.width + generate.width * posx + generate.width / 2;

			if (RealPosX < final)
			{
				Vector2 newpos = transform.localPosition;
				newpos.x += 0.1f;
				transform.localPosition = newpos;
				RealPosX = newpos.x;
			} // кардинально приближаем объекты друг к другу

			if (RealPosX > final)
			{
				Vector2 newpos = transform.localPosition;
				newpos.x -= 0.1f;
				transform.localPosition = newpos;
				RealPosX = newpos.x;
			} // кардинально приближаем объекты друг к другу
		}

		if (count == 3 && orient == 0)
		{
			float final = generate.width * posx;

			if (RealPosX < final)
			{
				Vector2 newpos = transform.localPosition;
				newpos.x += 0.1f;
				transform.localPosition = newpos;
				RealPosX = newpos.x;
			} // кардинально приближаем объекты друг к другу

			if (RealPosX > final)
			{
				Vector2 newpos = transform.localPosition;
				newpos.x -= 0.1f;
				transform.localPosition = newpos;
				RealPosX = newpos.x;
			} // кардинально приближаем объекты друг к другу
		}

        mousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition); // позиция мыши в мире

        mousepos -= new Vector2(transform.parent.position.x, transform.parent.position.y);
        mousepos.x += 0.65f;
        mousepos.y += 0.65f;

        if (Input.GetMouseButtonDown(0) && mouse && UnblockPuzzle.picked == 0)
		{
			if (!main)
			{
				GetComponent<Animation>().Play("PickUp");
				if (null == soundTake)
				{
					Sound.Instance.Play(generate.soundTake, 1f);
				}
				else
				{
					Sound.Instance.Play(soundTake, 1f);
				}
			}
			GetComponent<Renderer>().sortingOrder = 5;
			// busy
			if (count == 2 && orient == 1)
			{
				int posx_local = posx;
				int posy_local = posy;
				generate.map [posx_local, posy_local] = 2;
				posy_local--; 
				generate.map [posx_local, posy_local] = 2;
			}
			if (count == 3 && orient == 1)
			{
				int posx_local = posx;
				int posy_local = posy;
				generate.map [posx_local, posy_local] = 2;
				posy_local--; 
				generate.map [posx_local, posy_local] = 2;
				posy_local--; 
				generate.map [posx_local, posy_local] = 2;
			}
			if (count == 2 && orient == 0)
			{
				int posx_local = posx;
				int posy_local = posy;
				generate.map [posx_local, posy_local] = 2;
				posx_local++; 
				generate.map [posx_local, posy_local] = 2;
			}
			if (count == 3 && orient == 0)
			{
				int posx_local = posx;
				int posy_local = posy;
				generate.map [posx_local, posy_local] = 2;
				posx_local++;
				generate.map [posx_local, posy_local] = 2;
				posx_local++;
				generate.map [posx_local, posy_local] = 2;
			}
			if (orient == 0)
			{
				generate.pick_block = (int)(Mathf.Ceil (mousepos.x / generate.width)) - posx;  // находим смещение 
				mainposx = posx; // фиксированная позиция
				mainposx += generate.pick_block; // фиксированная позиция + смещение
			}
			if (orient == 1)
			{
				generate.pick_block = -(int)(Mathf.Ceil (mousepos.y / generate.height)) + posy;  // находим смещение 
				mainposy = posy; // фиксированная позиция
				mainposy -= generate.pick_block; // фиксированная позиция + смещение
			}

			mainposy = posy;
			mainposx = posx;

			generate.SBlock_pos[mainID, 0] = posx;
			generate.SBlock_pos[mainID, 1] = posy;

			generate.linex = mainposx; // позиция линии 
			generate.liney = mainposy; // позиция линии 
			
			generate.line1 = true; // рисуем линию

			generate.mousedown = true; // нажали
			generate.pickedid = mainID; // назначили блок
			generate.orient = orient; // назначили ориентацию
			generate.count = count; // назначили плотность
			generate.PickSBlock ();
			UnblockPuzzle.picked = 1;
		}

	}


	void OnMouseOver()
	{
		mouse = true;
	}

	void OnMouseExit()
	{
		mouse = false;
	}
}
