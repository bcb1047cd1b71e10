/*
 * One minesweeper cell: a press opens or flags it depending on hold time and
 * GameController.inst.normalMode, and opening updates Board counters, floods zero regions and ends
 * the game on a mine or once every safe cell is open. The visible sprite follows state, and
 * statusCode packs mine, state and number into one integer.
 */
using UnityEngine;

public class Tile : MonoBehaviour 
{
	public float delay = 1.0f;
    
	public int number = -1;

	public UISprite defaultSprite;
	public UISprite flagSprite;
	public UISprite mineSprite;
	public UISprite numberSprite;
	public UILabel numberLabel;

	public int row;
    public int col;

	public bool mine = false;
	
	private bool _opened = false;
	private bool _flagged = false;

	private bool isDelaying = false;

	private State _state = State.Default;

	/// <summary>
	/// Order matches the State values, so state 0..3 shows the sprite at the same index.
	/// </summary>
	private UISprite[] sprites = new UISprite[4]; 

	void Awake()
	{
		sprites[0] = defaultSprite;
		sprites[1] = flagSprite;
		sprites[2] = mineSprite;
		sprites[3] = numberSprite;
	}

	public State state
	{
		get
		{
			return _state;
		}

		set
		{
			_state = value;

			for(int i = 0; i < sprites.Length; ++i)
			{
				bool isActive = i == (int) _state;
				sprites[i].gameObject.SetActive(isActive);
				if(isActive)
					GetComponent<UIButton>().tweenTarget = sprites[i].gameObject;
			}
		}
	}

	public enum State
	{
		Default = 0,
		Flag,
		Mine,
		Number
	}

	public string numberText
	{
		get
		{
			return number < 1 || number > 8 ? string.Empty : number.ToString();
		}
		set
		{
		}
	}

	public Color numberColor
	{
		get
		{
			return number < 1 || number > 8 ? Color.black : GameData.inst.numberColors[number - 1];
		}

		set
		{

		}
	}

	public bool opened
	{
		get
		{
			return _opened;
		}

		set
		{
			_opened = value;

			if(!_opened){
				state = State.Default;
			}
			else
			{
				if(mine) 
				{
					GameController.inst.EndGame(false);
					return;
				}
						
				_flagged = false;
				state = State.Number;

				if(number == 0)
				{
					Board.inst.OpenNeighbors(row, col);
				}

				++Board.inst.numOpened;

				GameData.BoardSetting setting = GameData.inst.boardSetting;
				
				// Win check: a 9x9 board with 10 mines ends when numOpened reaches 71.
				if(Board.inst.numOpened + setting.mines == setting.width * setting.height)
				{
					GameController.inst.EndGame(true);
					return;
				}
			}
		}
	}

	public bool flagged
	{
		get
		{
			return _flagged;
		}

		set
		{
			if(!opened)
			{
				_flagged = value;
				
				state = _flagged ? State.Flag : State.Default;
				
				if(_flagged) ++Board.inst.flags;
				else		   --Board.inst.flags;
			}
		}
	}

	public int statusCode
	{
		// Example: a flagged mine with number -1 packs as (5+1)*10+0 = 60, decoding to number -1,
		// state 1 and mine; an opened 3 packs as 34. The setter writes fields directly, so it ends
		// no game and counts no flags.
		get { return ((mine ? 5 : 0) + (int) state) * 10 + number + 1;  }
		set
		{
			number = value % 10 - 1;
			state = (Tile.State) (value / 10 % 5);
			mine = !(value / 50 == 0);

			_opened = state == State.Number;
			_flagged = state == State.Flag;
		}
	}

	public void Init(int _row, int _col)
	{
		row = _row; 
		col = _col;

		mine = false;
		number = -1;
		state = State.Default;
		opened = false;
		_flagged = false;
	}

	void OnPress(bool isPressed)
	{
		if(isPressed)
		{
			if(GameController.inst.finished) return;

			if(opened)
			{
				if(number != 0)
				{
					Board.inst.OpenSafeNeighbors(row, col);
				}

				return;
			}

			isDelaying = true;

			// Releasing before holdDuration does the short action, holding past it runs DelayEnd
			// for the long one, and dragging cancels both.
			Invoke("DelayEnd", GameData.inst.holdDuration);
		}
		else if(isDelaying)
		{
			OpenOrFlag(false);
			CancelInvoke("DelayEnd");
			isDelaying = false;
		}
	}

	void DelayEnd()
	{
		OpenOrFlag(true);
		isDelaying = false;
	}

	void OpenOrFlag(bool delayed)
	{
		// In normal mode a short press opens and a hold flags; otherwise the two are swapped.
		if(GameController.inst.normalMode)
		{
			if(delayed)
				Flag();
			else
				Open();
		}
		else
		{
			if(delayed)
				Open();
			else
				Flag();
		}
	}

	void OnDrag(Vector2 delta)
	{
		if(isDelaying)
		{
			CancelInvoke("DelayEnd");
			isDelaying = false;
		}
	}

	void Open()
	{
		if(opened || flagged) return;

		opened = true;
	}

	void Flag()
	{
		flagged = !flagged;
	}

	public void OpenMine()
	{
		if(mine)
			state = State.Mine;
		else
			state = State.Number;
	}
}
