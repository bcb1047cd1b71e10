/*
 * Builds and runs a minesweeper grid of Tile objects. Awake takes the tile spacing and parent from
 * template tiles. Init then starts the _InitTiles coroutine, which lays out tiles over several
 * frames, sets zoom limits and places mines only on a fresh board. The retrieved flag ties the
 * methods together: LoadBoardStates clears it and fills tempDatas, _InitTiles copies those codes
 * into the new tiles, and ReleaseTempDatas sets it again. To restore a saved game, LoadBoardStates
 * must run before Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 보드
public class Board : MonoBehaviour
{
    /// <summary>
    /// The two arrays pair up by index as row and column offsets to the eight surrounding cells.
    /// For example, n=0 is (-1,-1), up and to the left, and n=3 is (1,0), the cell one row down.
    /// </summary>
    static int[] neighborRow = new int[] { -1, 0, 1, 1, 1, 0, -1, -1 };
    static int[] neighborCol = new int[] { -1, -1, -1, 0, 1, 1, 1, 0 };

    public static Board inst = null;

    public UIWidget frameWidget = null;

    public List<GameObject> tileObjects = new List<GameObject>();
    public float timeSec = 0;
    public int flags = 0;

    public void Awake()
    {
        inst = this;

        // 초기 저장된 타일
        if (tempTiles.Count > 0)
        {
            // The first template gives the shared parent, and its collider size plus 4 units each
            // way gives the spacing between tiles. For example, a 60×60 collider gives a 64×64
            // step.
            tileParent = tempTiles[0].transform.parent;
	        orgTileSize = tempTiles[0].GetComponent<BoxCollider>().size + new Vector3(4, 4);
        }
        foreach (var t in tempTiles) Destroy(t.gameObject);
        tempTiles.Clear();
        retrieved = true;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Sets a Mono environment switch for the reflection-based serializer, on the iPhone
            // player only.
            System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        }
    }

    public bool CanResume()
    {
        if (GameController.inst == null || GameController.inst.finished) return false;

        GameData.BoardSetting bs = GameData.inst.boardSetting;
        // width, height and mines hold the last loaded or built board, so a saved board can resume
        // only when its size and mine count match the current settings.
        if (bs.width != width || bs.height != height || bs.mines != mines) return false;
        
        return true;
    }

    private Vector3 orgTileSize;
    private Transform tileParent;

    public List<Tile> tempTiles = new List<Tile>();

    // 타일들 새로 생성
    public void Init()
    {
        // A fresh board resets the timer and flag count. A restored board keeps the values read by
        // LoadBoardStates.
        if (retrieved)
        {
            timeSec = 0;
            flags = 0;
        }

        // Deinit stops any running build and destroys the old tiles first. Starting the coroutine
        // by name is what lets StopCoroutine stop it by name.
        Deinit();
        StartCoroutine("_InitTiles");
    }

    // 비활성화
    public void Deinit()
    {
        StopCoroutine("_InitTiles");

        // 타일들 초기화
        foreach (var t in tiles) if (t) Destroy(t.gameObject);
    }

    private IEnumerator _InitTiles()
    {
        GameController.inst.isLoading = true;

        // The parent stays hidden while tiles are built and is shown again when setup ends.
        tileParent.gameObject.SetActive(false);

        // 타일들 초기화
        foreach (var t in tiles) if (t) Destroy(t.gameObject);
        // Waits one frame so the deferred Destroy calls take effect before new tiles are made.
        yield return 0;

        // 셋팅
        GameData.BoardSetting bs = GameData.inst.boardSetting;
        // These come from the current settings and overwrite any dimensions set by
        // LoadBoardStates.
        width = bs.width;
        height = bs.height;
        mines = bs.mines;

        // 보드 사이즈 계산
        float tileX = orgTileSize.x;
        float tileY = orgTileSize.y;
        float boardX = tileX * width;
        float boardY = tileY * height;
        // These values center the grid on the parent, with rows going down from the top. For
        // example, width 3 and tileX 64 give boardX 192, xStart -64, and columns at -64, 0 and 64.
        float xStart = -boardX / 2 + tileX / 2;
        float yStart = boardY / 2 - tileY / 2;            

        // 배경 사이즈 계산
        float minBoardX = frameWidget.width;
        float minBoardY = frameWidget.height;
        // If the frame is relatively wider than the board, the limit becomes the board's width at
        // frame height. For example, with a 800×600 frame and a 320×640 board, 1.33 > 0.5, so
        // minBoardX = 300.
        if ((minBoardX / minBoardY) > (boardX / boardY)) minBoardX = (boardX / boardY) * minBoardY;
                        
        // 스케일 계산
        bool canDrag = false;
        // When the board is narrower than the limit, scale is fixed at 1 and dragging is off.
        if (boardX < minBoardX)
        {
            // 보드가 배경보다 작을경우 확대 불가능/배경에 맞춤
            curScale = 1.0f;
            minScale = curScale;
            maxScale = curScale;
        }
        else
        {
            // 보드가 배경보다 클경우 화면에 맞게 배경 스케일 조절 & 확대 축소 가능
            curScale = 1.0f;
            // This is the smallest scale that fits the board to the limit width. In the 300/320
            // example it gives 0.9375.
            minScale = minBoardX / boardX;
            maxScale = 1.0f;
            canDrag = true;
        }

        tileParent.localScale = new Vector3(curScale, curScale, 1.0f);

        // 타일 뿌리
        PinchZoom parentPz = frameWidget.GetComponent<PinchZoom>();
        // The tile array is indexed [row, col].
        tiles = new Tile[height, width];
        int tileCount = height * width;
        int idx = 0;
        for (int i = 0; i < height; ++i)
        {
            for (int j = 0; j < width; ++j)
            {
                GameObject go = (GameObject)Instantiate(tileObjects[GameData.inst.themeIdx]);
                tiles[i, j] = go.GetComponent<Tile>();
                tiles[i, j].Init(i, j);
                // On a restored board, each tile takes its saved two-digit status code.
                if (!retrieved) tiles[i, j].statusCode = tempDatas[i, j];
				go.name = string.Format("Tile_{0:00}_{1:00}", i, j);
                go.transform.parent = tileParent;
                go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                go.transform.localPosition = new Vector3(xStart + j * tileX, yStart - i * tileY, 0);

                // Every tile gets a PinchZoom. When dragging is allowed, each one notifies the
                // frame's PinchZoom.
                var pz = go.AddComponent<PinchZoom>();                
                pz.enabled = canDrag;
                if (canDrag)
                {
                    pz.notifier = true;
                    pz.notifyTarget = parentPz;
                }

                // 진행도 갱신
                loadingProgress = (float)idx / (float)tileCount;
                ++idx;
                // Yielding every ten tiles spreads the instantiation over frames.
                if ((idx % 10) == 0) yield return 0;
            }
        }

        // 지뢰 뿌리기
        if (retrieved)
        {
            int mineCount = mines;
            // The mine count is clamped so it never exceeds the number of tiles.
            if (mineCount > tileCount) mineCount = tileCount;
            List<int> indices = new List<int>();
            for (int i = 0; i < tileCount; ++i) indices.Add(i);

            for (int i = 0; i < mineCount; ++i)
            {
                // This picks a position among the remaining free indices. Removing the chosen
                // index afterwards means no tile gets two mines.
                int tileIdx = UnityEngine.Random.Range(0, 10000) % indices.Count;
                    
                // Converts a flat index to row and column. With width 9, index 20 gives row 2, col
                // 2.
                int row = indices[tileIdx] / width;
                int col = indices[tileIdx] % width;

                tiles[row, col].mine = true;
                indices.RemoveAt(tileIdx);
            }

            // 지뢰 개수 셍겅
            for (int i = 0; i < height; ++i)
            {
                for (int j = 0; j < width; ++j)
                {
                    if (tiles[i, j].mine)
                    {
                        // Mines get number -1 in place of a neighbor count.
                        tiles[i, j].number = -1;
                        continue;
                    }

                    int num = 0;

                    for (int n = 0; n < neighborRow.Length; ++n)
                    {
                        int row = i + neighborRow[n];
                        int col = j + neighborCol[n];

                        // Edge and corner tiles skip offsets that fall outside the grid, so they
                        // count fewer than eight neighbors.
                        if (!IsValideIdx(row, col)) continue;
                        if (tiles[row, col].mine) ++num;
                    }
                    tiles[i, j].number = num;
                }
            }
        }

        // A loaded board counts the tiles that its saved states leave opened.
        numOpened = 0;
        foreach (var t in tiles) if (t.opened) ++numOpened;

        parentPz.enabled = canDrag;
        parentPz.draggableCamera.transform.position = transform.position;
        // The drag effect is chosen by the scroll-bounce setting: momentum with spring, or
        // momentum only.
        parentPz.draggableCamera.dragEffect = GameData.inst.scrollBounceOn ? UIDragObject.DragEffect.MomentumAndSpring : UIDragObject.DragEffect.Momentum;

        // 셋팅완료
        GameController.inst.isLoading = false;
        tileParent.gameObject.SetActive(true);
        // This leaves restore mode so that later saves are allowed.
        ReleaseTempDatas();
    }

    // 초기화 진행도리턴
    public float GetLoadingProgress()
    {
        return loadingProgress;
    }

    bool IsValideIdx(int row, int col)
    {
        GameData.BoardSetting bs = GameData.inst.boardSetting;
        // The bounds come from the current GameData setting, not from the width and height fields.
        return (((row >= 0) && (row < bs.height)) && ((col >= 0) && (col < bs.width)));
    }

    // 주변에 타일을 모두 오픈
    public void OpenNeighbors(int _row, int _col)
    {
        // Opens every in-range neighbor that is still closed and holds no mine.
        for (int i = 0; i < neighborRow.Length; ++i)
        {
            int row = _row + neighborRow[i];
            int col = _col + neighborCol[i];

            if (!IsValideIdx(row, col)) continue;       // 인덱스 체크
            if (tiles[row, col].opened) continue;       // 닫힌 타일만
            if (tiles[row, col].mine) continue;         // 지뢰는 제외
            tiles[row, col].opened = true;
        }
    }

    // 주변 타일 중 지뢰를 제외하고 깃발이 모두 꽂혔을 경우에만 오픈
    public void OpenSafeNeighbors(int _row, int _col)
    {
        // Counts flagged neighbors and collects those that are closed and unflagged. It opens them
        // all only when the flag count equals this tile's number, for example 2 flags around a 2.
        // Mines are not checked, so a wrong flag can open a mine.
        List<Tile> list = new List<Tile>();

        int flags = 0;
        for (int i = 0; i < neighborRow.Length; ++i)
        {
            int row = _row + neighborRow[i];
            int col = _col + neighborCol[i];

            if (!IsValideIdx(row, col)) continue;       // 인덱스 체크

            if (tiles[row, col].flagged)
            {
                ++flags;
                continue;
            }
            if (tiles[row, col].opened) continue;       // 닫힌 타일만
            
            list.Add(tiles[row, col]);
        }

        // A mine tile has number -1, which no count can match, so nothing opens.
        if (flags != tiles[_row, _col].number) return;

        foreach (var tile in list) tile.opened = true;
    }

    // 남아 있는 지뢰 모두 보이기
    public void OpenAllMines()
    {
        foreach (var tile in tiles)
        {
            // What OpenMine does with each tile is decided by Tile.
            tile.OpenMine();
        }
    }
    
    // 확대 축소
    public void Zoom(float scale)
    {
        curScale *= scale;
        // The scale is multiplied and then clamped. For example, 1.0 × 0.4 with minScale 0.5 gives
        // 0.5. When the board fits the frame, min and max are both 1, so zoom has no effect.
        curScale = Mathf.Clamp(curScale, minScale, maxScale);
        tileParent.localScale = new Vector3(curScale, curScale, 1.0f);
        zoomed = true;
    }

    // 보드 상태 불러오기
    public void LoadBoardStates()
    {
        // A missing key reads as 0, which gives an empty tempDatas.
        width = PlayerPrefs.GetInt("BoardWidth");
        height = PlayerPrefs.GetInt("BoardHeight");
        mines = PlayerPrefs.GetInt("BoardMines");

        tempDatas = new int[height, width];

        string states = PlayerPrefs.GetString("BoardStatus");
        for (int i = 0; i < height; ++i)
        {
            for (int j = 0; j < width; ++j)
            {
                int num = i * width + j;
                // Each tile uses two characters. With width 9, tile (1,2) is num 11 and reads
                // characters 22–23. A string that is too short leaves the code at 0.
                if (num * 2 + 1 >= states.Length) continue;
                string code = states.Substring(num * 2, 2);
                // int.Parse throws if the pair is not numeric.
                tempDatas[i, j] = int.Parse(code);
            }
        }

        timeSec = PlayerPrefs.GetFloat("CurTime");
        flags = PlayerPrefs.GetInt("CurFlags");

        // Clearing retrieved marks a pending restore: Init keeps the time and flags, _InitTiles
        // skips mine placement, and saving is blocked.
        retrieved = false;
    }

    // 보드 상태 저장하기
    public void SaveBoardStates()
    {
        // While a loaded state has not been applied, saving is skipped so it is not overwritten.
        if (!retrieved) return;

        PlayerPrefs.SetInt("BoardWidth", width);
        PlayerPrefs.SetInt("BoardHeight", height);
        PlayerPrefs.SetInt("BoardMines", mines);

        string states = string.Empty;
        for (int i = 0; i < height; ++i)
        {
            for (int j = 0; j < width; ++j)
            {
                // Each code is written zero-padded as "d2", so 5 becomes "05". The fixed
                // two-character layout relies on codes staying between 0 and 99.
                states += tiles[i, j].statusCode.ToString("d2");
            }
        }
        PlayerPrefs.SetString("BoardStatus", states);
        PlayerPrefs.SetFloat("CurTime", timeSec);
        PlayerPrefs.SetInt("CurFlags", flags);        
    }

    public void ReleaseTempDatas()
    {
        if (!retrieved)
        {
            retrieved = true;
            tempDatas = new int[0, 0];
        }
    }

    private int[,] tempDatas = new int[0, 0];

    private float curScale = 1.0f;
    private float minScale = 1.0f;
    private float maxScale = 1.0f;

    // 타일 정보
    public Tile[,] tiles = new Tile[1, 1];
    [HideInInspector]
    public float loadingProgress = 0;

    // 지뢰 정보
    private int width = 0;
    private int height = 0;
    private int mines = 0;

    /// <summary>
    /// This is set only by the count at the end of _InitTiles.
    /// </summary>
    public int numOpened = 0;

    private bool zoomed = false;

    public bool retrieved = true;
}
