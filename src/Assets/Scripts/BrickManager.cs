/*
 * Runs the brick field of a stage. It keeps pooled Brick, Crow, Thunder, Bonus and Dummy objects,
 * spawns one new top row per turn, shifts everything down and tracks what is still on screen. Init
 * must run first to build the slot X positions; a saved BrickData can then be restored, and
 * GetBackupData writes the same format back. Each turn CreateBricks collects dropped Dummy
 * pickups, then a coroutine waits for the clear panel and the remaining dummies, places the row
 * and moves every object. Bricks report the end of their move through MoveEndBricks, which picks
 * game over, next turn or end turn on the StageManager; RemoveBrick grants clear rewards when the
 * last brick goes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class BrickManager : MonoBehaviour
{
    [Header("Manager")]
    public StageManager stageManager;
    public ParticleManager particleManager;
    [Header("Brick Prefabs")]
    public Brick prefabBrick;
    public Crow prefabCrow;
    public Thunder prefabThunder;
    public Bonus prefabBonus;
    public Dummy prefabDummy;

    [Header("Create Setting")]
    public Vector2 offset;
    public ClearUI clearUI;

    [Header("Bricks Area")]
    public float width = 600;
    public float height = 720;

    [Header("Brick Size")]
    public float brickWidth = 100;
    public float brickHeight = 60;

    [Header("Sound Setting")]
    public AudioClip nextClip;
    public AudioClip gameoverClip;

    [Header("Editor Setting")]
    public Color gizmoColor = Color.white;

    /// <summary>
    /// Slot count across the area (width / brickWidth), set in Init and OnDrawGizmos. It sizes
    /// positionX and bounds the shuffle in CreateBricksAsync. RowUp's parameter of the same name
    /// hides this field inside that method.
    /// </summary>
    int row = 1;
    /// <summary>
    /// Slot count down the area (height / brickHeight). DeadLine adds it as a small upward shift,
    /// e.g. 720 / 60 = 12 units.
    /// </summary>
    int col = 1;

    /// <summary>
    /// Incremented once per created row and lowered by RowUp, never below zero. New objects get
    /// rowCount + 1 as their HP, and every spawn chance is keyed on it.
    /// </summary>
    int rowCount;       // 현제 줄 카운트.
    float[] positionX;  // Brick 생성될 X 좌표값 row수 만큼 생성되어 있는 변수.

    /// <summary>
    /// Pools: each of these lists keeps every instance ever instantiated of its type. An entry is
    /// free for reuse whenever its GameObject is inactive, so the Remove methods hand objects back
    /// just by deactivating them.
    /// </summary>
    List<Brick> brickObjects = new List<Brick>();   // 생성했던 Brick객체들을 저장해놓는 List
    List<Brick> visibleBricks = new List<Brick>();  // 생성되어 사용하고 있는 List
    /// <summary>
    /// Filled by MoveEndBricks and cleared once its size equals visibleBricks.Count.
    /// </summary>
    List<Brick> MoveCompleteBricks = new List<Brick>(); // 다음 턴으로 넘어가기전 일정 횟수를 정하기위해 사용.
    /// <summary>
    /// Size of the current wave, set after creation, restore or SetBrickCount and lowered only when
    /// RowUp discards bricks. RemoveBrick reads it when the field empties to size the clear reward.
    /// </summary>
    int brickCount = 0; // 현제 Brick 카운터.

    List<Crow> crowObjects = new List<Crow>();
    List<Crow> visibleCrows = new List<Crow>();

    List<Thunder> thunderObjects = new List<Thunder>();
    List<Thunder> visibleThunder = new List<Thunder>();

    List<Bonus> bonusObjects = new List<Bonus>();
    List<Bonus> visibleBonus = new List<Bonus>();

    List<Dummy> dummyObjects = new List<Dummy>();
    List<Dummy> visibleDummy = new List<Dummy>();

    public void Init(BrickData data = null) // BrickManager 초기 설정.
    {
        // With the defaults this gives row 600 / 100 = 6 and col 720 / 60 = 12.
        row = (int)(width / brickWidth);    // row수 계산.
        col = (int)(height / brickHeight);  // col수 계산.

        positionX = new float[row]; // positionX 배열 생성.
        for (int i = 0; i < positionX.Length; i++)  // positionX 배열 값을 설정해주는 구문. // 1줄에 최대한 정렬 시켜주는 방식.
        {
            // Centres the slots across width, with each index pulled in by 1 unit; offset.x is not
            // applied. With width 600, brickWidth 100 and row 6 this is 3 - 300 + 100i + 50 - i =
            // -247 + 99i, so the slots run -247, -148, ..., 248.
            positionX[i] = (row / 2f) - width / 2 + ((i * brickWidth) + brickWidth / 2) - (i * 1f);
        }

        // 데이타가 존재한다면 복구.
        if (data != null)
        {
            RestoreData(data);
        }
    }

    private void RestoreData(BrickData data)    // 백업된 데이타들을 복구시켜주는 함수.
    {
        if (data != null)
        {
            rowCount = data.rowCount;

            // The record's type picks the pool: 0 Brick, 1 Crow, 2 Thunder, 3 Bonus, 4 Dummy, and
            // any other value is skipped. Position is the "x,y" text written by GetBackupData,
            // parsed with the invariant culture so a locale with a decimal comma still reads it.
            for (int i = 0; i < data.bricks.Length; i++)    // 백업된 총 데이타 갯수만큼 실행.
            {
                if (data.bricks[i].type == 0)   // Brick객체 일때.
                {
                    Brick t = GetBrick();
                    string[] pos = data.bricks[i].position.Split(',');
                    t.Init(this, data.bricks[i].hp, data.bricks[i].etc);
                    t.transform.position = new Vector3(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture), 0);
                    t.gameObject.SetActive(true);
                    visibleBricks.Add(t);
                }
                else if (data.bricks[i].type == 1)
                {
                    Crow t = GetCrow();
                    string[] pos = data.bricks[i].position.Split(',');
                    t.Init(this, data.bricks[i].hp);
                    t.transform.position = new Vector3(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture), 0);
                    t.gameObject.SetActive(true);
                    visibleCrows.Add(t);
                }
                else if (data.bricks[i].type == 2)
                {
                    Thunder t = GetThunder();
                    string[] pos = data.bricks[i].position.Split(',');
                    t.Init(this, data.bricks[i].hp, data.bricks[i].etc);
                    t.transform.position = new Vector3(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture), 0);
                    t.gameObject.SetActive(true);
                    visibleThunder.Add(t);
                }
                else if (data.bricks[i].type == 3)
                {
                    Bonus t = GetBonus();
                    string[] pos = data.bricks[i].position.Split(',');
                    t.Init(this, data.bricks[i].etc);
                    t.transform.position = new Vector3(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture), 0);
                    t.gameObject.SetActive(true);
                    visibleBonus.Add(t);
                }
                else if (data.bricks[i].type == 4)
                {
                    Dummy t = GetDummy();
                    string[] pos = data.bricks[i].position.Split(',');
                    // A Dummy takes its position through Init and is set moving again at once, so
                    // a saved pickup resumes and counts toward CheckAvailable.
                    t.Init(this, new Vector3(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture), 0), data.bricks[i].etc);
                    t.gameObject.SetActive(true);
                    t.Move();
                    visibleDummy.Add(t);
                }
            }

            // Restored bricks become the current wave size for the clear reward.
            brickCount = visibleBricks.Count;

            if (stageManager != null)   // 스테이지 매니져에 생성된 Brick들의 정보를 보내는 함수.
            {
                stageManager.UpdateRow(rowCount);
            }
        }
    }

    /// <summary>
    /// Serialises every visible object into BrickInfo records in pool order (bricks, crows,
    /// thunders, bonuses, dummies) along with rowCount; fields a type does not use are -1. The etc
    /// field carries the per-type flag that RestoreData passes back to Init.
    /// </summary>
    public BrickData GetBackupData()    // 현제 Brick 정보를 Data로 만들어서 보내주는 함수.
    {
        BrickData data = new BrickData();

        data.rowCount = rowCount;

        List<BrickInfo> infos = new List<BrickInfo>();

        for (int i = 0; i < visibleBricks.Count; i++)
        {
            BrickInfo info = new BrickInfo();
            info.type = 0;
            info.hp = visibleBricks[i].GetHP();
            // The invariant culture keeps a decimal point, so RestoreData's Split(',') sees
            // exactly two parts.
            info.position = string.Format(CultureInfo.InvariantCulture, "{0},{1}", visibleBricks[i].transform.position.x, visibleBricks[i].transform.position.y);
            info.etc = visibleBricks[i].GetTypeFlag();
            infos.Add(info);
        }

        for (int i = 0; i < visibleCrows.Count; i++)
        {
            BrickInfo info = new BrickInfo();
            info.type = 1;
            info.hp = visibleCrows[i].GetHP();
            info.position = string.Format(CultureInfo.InvariantCulture, "{0},{1}", visibleCrows[i].transform.position.x, visibleCrows[i].transform.position.y);
            info.etc = -1;
            infos.Add(info);
        }

        for (int i = 0; i < visibleThunder.Count; i++)
        {
            BrickInfo info = new BrickInfo();
            info.type = 2;
            info.hp = visibleThunder[i].GetHP();
            info.position = string.Format(CultureInfo.InvariantCulture, "{0},{1}", visibleThunder[i].transform.position.x, visibleThunder[i].transform.position.y);
            info.etc = visibleThunder[i].GetDirectFlag();
            infos.Add(info);
        }

        for (int i = 0; i < visibleBonus.Count; i++)
        {
            BrickInfo info = new BrickInfo();
            info.type = 3;
            info.hp = -1;
            info.position = string.Format(CultureInfo.InvariantCulture, "{0},{1}", visibleBonus[i].transform.position.x, visibleBonus[i].transform.position.y);
            info.etc = visibleBonus[i].GetBonusType();
            infos.Add(info);
        }

        for (int i = 0; i < visibleDummy.Count; i++)
        {
            BrickInfo info = new BrickInfo();
            info.type = 4;
            info.hp = -1;
            info.position = string.Format(CultureInfo.InvariantCulture, "{0},{1}", visibleDummy[i].transform.position.x, visibleDummy[i].transform.position.y);
            info.etc = visibleDummy[i].GetDummyType();
            infos.Add(info);
        }

        data.bricks = infos.ToArray();
        return data;
    }
    public void CreateBricks()  // Brick 생성 함수. Co루틴을 사용해 Brick이동 및 생성.
    {
        PickupDummy();  // 생성 코루틴 전으로 빼서 모든 작업 끝나고 주울 시점을 맞추도록한다.

        StartCoroutine("CreateBricksAsync");
    }

    /// <summary>
    /// WaitWhile predicate, where true means keep waiting. Row creation is held back while the
    /// clear panel is showing or while any Dummy is still in visibleDummy.
    /// </summary>
    bool CheckAvailable()
    {
        if (clearUI != null) // 다음라운드 클리어 정보창이 존재하면서 켜져 있는가?
        {
            if (clearUI.isShow)
            {
                return true;
            }
        }

        // 드랍되지 않은 bonus 아이템 있는지 확인
        if (visibleDummy.Count > 0) // 넘어가기전 더미 리스트 개수를 측정한다.
        {
            return true;
        }

        return false;
    }

    IEnumerator CreateBricksAsync() // 실제 Bricks를 생성하는 Co루틴함수.
    {
        yield return new WaitWhile(CheckAvailable);		// 최우선 순위로 체크한다. 1. 지금 떨어진 획득한 드롭아이템 개수, 2. 빠른 종료시 줍기 3. 블록 계산.

        // Swaps each slot with a random one. positionX stays a permutation of the same X values,
        // so the first createCount entries, and the entry right after them used by the bonus, are
        // distinct slots.
        for (int i = 0; i < row; i++)   // positionX 무작위 섞어주기(생성될 X 좌표를 섞어준다.)
        {
            // The int overload of Random.Range excludes its upper bound, so this yields 0 to row -
            // 1.
            int _rnd = Random.Range(0, row);      // Brick가 생성될 위치를 무조건 0부터하는것을 방지하기위해.

            float tmpX = positionX[i];
            positionX[i] = positionX[_rnd];
            positionX[_rnd] = tmpX;
        }

        // Number of objects in the new row, chosen by the upcoming row number n = rowCount + 1.
        // For example, n = 40 gives 2 to 4, n = 150 uses n % 100 = 50 and gives 3 to 5, and n =
        // 215 hits the second-hundred case and gives 3 to 5.
        int createCount = 1;
        if (rowCount + 1 <= 5)  // 초반 밸런스 업.
        {
            createCount = Random.Range(0, 2) + 1;
        }
        else if (rowCount + 1 <= 30)
        {
            createCount = Random.Range(0, 2) + 2;
        }
        else if (rowCount + 1 <= 65)
        {
            createCount = Random.Range(0, 3) + 2;
        }
        else if (rowCount + 1 <= 100)
        {
            createCount = Random.Range(0, 2) + 3;
        }

        else if ((rowCount + 1) % 100 <= 20)
        {
            if ((rowCount + 1) / 100 == 1)
            {
                createCount = Random.Range(0, 3) + 2;
            }
            else if ((rowCount + 1) / 100 == 2)
            {
                createCount = Random.Range(0, 3) + 3;
            }
            else if ((rowCount + 1) / 100 == 3)
            {
                createCount = Random.Range(0, 2) + 4;
            }
        }
        else if ((rowCount + 1) % 100 <= 40)
        {
            createCount = Random.Range(0, 2) + 3;
        }
        else if ((rowCount + 1) % 100 <= 70)
        {
            createCount = Random.Range(0, 3) + 3;
        }
        else
        {
            createCount = Random.Range(0, 2) + 4;
        }

        // 생성될 Brick 타입 결정.
        int brickIndex = 0; // 0 == 일반 블럭    1 == 까마귀   2 == 번개
        bool isGold = false;    // 생성되는 Brick이 돈 블록인지.    황금블록 확률을 더 올리기위함.
        bool isIron = false;    //특성상 체력계산을 옳바르게 해야함 시작 1번.
        // Crow rows need rowCount above 10 and a multiple of 7. Rate shrinks from 10 toward 1 as
        // rowCount grows, raising the chance that random % Rate == 0: rowCount 14 gives Rate 10
        // (10%), 70 gives Rate 6 (values 0 and 6, 20%), and 135 or more gives Rate 1 (always).
        // Multiples of 35 take this branch, so those rows never get a thunder.
        if (rowCount > 10 && rowCount % 7 == 0)
        {
            int Rate = 10 - Mathf.Min(9, rowCount / 15); // 라운드 증가에 따라 증가.
            int random = Random.Range(0, 10);

            if (random % Rate == 0)
            {
                brickIndex = 1;    // 까마귀
            }
        }
        else if (rowCount > 5 && rowCount % 5 == 0) //랜덤에서 정해진 방식으로 변경. 5라운드 마다.
        {
            // Thunder rows need rowCount above 5 and a multiple of 5, with a 50% chance.
            if (Random.Range(0, 2) == 0)
            {
                brickIndex = 2; // 번개
            }
        }

        for (int i = 0; i < createCount; i++)
        {
            // Brick(or 까마귀(Crow)) 갯수가 여러개일때만 작동하도록.
            if (createCount > 1)
            {
                // The special object takes only the first slot, and brickIndex is reset, so a row
                // holds at most one crow or thunder. With createCount 1 no special object is
                // placed.
                if (brickIndex == 1)   // 큰까마귀 라면.
                {
                    Crow crow = GetCrow();
                    crow.transform.position = new Vector3(positionX[i], GetStartY(), 0);
                    crow.gameObject.SetActive(true);
                    // HP equals the new row number, the same as a plain brick.
                    crow.Init(this, rowCount + 1);
                    visibleCrows.Add(crow);
                    brickIndex = 0;
                    continue;
                }
                else if (brickIndex == 2)
                {
                    Thunder thunder = GetThunder();
                    thunder.transform.position = new Vector3(positionX[i], GetStartY(), 0);
                    thunder.gameObject.SetActive(true);
                    thunder.Init(this, rowCount + 1, -1);
                    visibleThunder.Add(thunder);
                    brickIndex = 0;
                    continue;
                }
            }

            Brick brick = GetBrick();
            brick.transform.position = new Vector3(positionX[i], GetStartY(), 0);
            brick.gameObject.SetActive(true);
            // 골드 브릭.
            if (!isGold && rowCount > 0 && rowCount % 4 == 0)
            {
                // Gold applies to the first brick of rows where rowCount is a positive multiple of
                // 4. Random.Range(0, 10) % 3 == 0 hits 0, 3, 6 and 9, so 40% get flag 1 and the
                // rest flag 0.
                brick.Init(this, rowCount + 1, Random.Range(0, 10) % 3 == 0 ? 1 : 0);
                isGold = true;
            }
            else if (!isIron && rowCount > 50 && rowCount % 6 == 0)
            {
                // Iron applies once per row when rowCount is above 50 and a multiple of 6, with
                // the same 40% test. An iron brick gets double HP and flag 2: rowCount 54 gives HP
                // 110 instead of 55. Because this is an else-if, when the gold rule also holds the
                // first brick is handled as gold and iron can land on the next one.
                bool iron = Random.Range(0, 10) % 3 == 0;
                brick.Init(this, iron ? ((rowCount + 1) * 2) : rowCount + 1, iron ? 2 : 0);
                isIron = true;
            }
            else
            {
                brick.Init(this, rowCount + 1, 0);
            }
            visibleBricks.Add(brick);
        }
        // The wave size includes bricks left over from earlier rows.
        brickCount = visibleBricks.Count;

        // 목숨 증가하는데 보너스 아이템
        Bonus bonus = GetBonus();
        // Uses the shuffled slot right after the created objects, so the bonus never shares a slot
        // with this row's objects.
        bonus.transform.position = new Vector3(positionX[createCount], GetStartY(), 0);
        bonus.gameObject.SetActive(true);
        if (rowCount >= 20 && rowCount % 5 == 0 && Random.Range(0, 2) == 0)  // 20라운드 이상일때, 5배수 라운드일때, 2배수 확률 - 60 /120 /240 /480
        {
            int rate = Random.Range(0, 100) % 10;  // 일반 6 - 60%  코인 3 - 30%  폭탄 100 - 10%

            if (rate >= 9)
            {
                bonus.Init(this, 2);    // 폭탄
            }
            else if (rate >= 6)
            {
                bonus.Init(this, 1);    // 코인
            }
            else
            {
                bonus.Init(this, 0);    // 생명
            }
        }
        else
        {
            bonus.Init(this, 0);    // 생명
        }
        visibleBonus.Add(bonus);

        // Incremented after the row is built, so the Init calls above used the old rowCount + 1,
        // and UpdateRow below reports the new count.
        rowCount++;

        // 생명, 폭탄, 번개 등 아이템 모두다 내려오기.
        // Bricks가 움직이기전에 Crow 와 Thunder, Bonus, Brick 변수들안에 실제 움직여야할 객체들이 전부 들어있는지 확인하기 위해 추가됨.
        Crow[] crows = visibleCrows.ToArray();
        Thunder[] thunders = visibleThunder.ToArray();
        Bonus[] bonusTmps = visibleBonus.ToArray();

        // Move(0) steps every active object. The crow, thunder and bonus loops run over array
        // snapshots, so a Move call that changes those lists does not break the foreach.
        foreach (Brick brick in visibleBricks)
        {
            brick.Move(0);
        }

        foreach (Crow item in crows)
        {
            if (item != null)
            {
                item.Move(0);
            }
        }

        foreach (Thunder item in thunders)
        {
            if (item != null)
            {
                item.Move(0);
            }
        }

        foreach (Bonus item in bonusTmps)
        {
            if (item != null)
            {
                item.Move(0);
            }
        }
        // Waits one frame before reporting the row count to the StageManager.
        yield return null;

        // 마지막 생성된 Row숫자 전달
        if (stageManager != null)
        {
            stageManager.UpdateRow(rowCount);
        }
    }

    /// <summary>
    /// Lifts the field by row lines: objects whose y reaches GetStartY() - brickHeight * (row +
    /// 0.5) are discarded, and the rest are moved with Move(row). With the defaults and row 2 the
    /// threshold is offset.y + 330 - 150 = +180, so the lines at +330, +270 and +210 go and +150
    /// stays. Discarded bricks also lower brickCount, and isRevive is passed on to RemoveBonus.
    /// </summary>
    public void RowUp(int row, bool isRevive)  // Bricks를 위로 올려준다. (Bonus아이템 에 의해 Revive된 상황에선 Bonus아이템을 지워주는기능을 쓰면 안됨!
    {
        // Brick, 까마귀, 번개, 아이템 떨어질 때 죽는지 체크하는 라인도 내려오게 한다.

        if (visibleBonus != null)   // 보너스 아이템이 위치가 아래인지 체크.
        {
            // Removals are collected first and applied after the loop, because removing from a
            // list inside its own foreach throws.
            List<Bonus> removeList = new List<Bonus>();
            foreach (Bonus item in visibleBonus)
            {
                if (item.transform.position.y >= GetStartY() - (brickHeight * (row + 0.5f)))
                {
                    removeList.Add(item);
                }
                else
                {
                    item.Move(row);
                }
            }
            foreach (Bonus item in removeList)
            {
                RemoveBonus(item, item.GetBonusType(), isRevive);
            }
            removeList.Clear();
        }

        if (visibleBricks != null)  // Brick들의 위치가 아래인지 체크.
        {
            List<Brick> removeList = new List<Brick>();
            foreach (Brick item in visibleBricks)
            {
                if (item.transform.position.y >= GetStartY() - (brickHeight * (row + 0.5f)))
                {
                    brickCount--;
                    removeList.Add(item);
                }
                else
                {
                    item.Move(row);
                }
            }
            foreach (Brick item in removeList)
            {
                RemoveBrick(item);
            }
            removeList.Clear();
        }

        if (visibleCrows != null)
        {
            List<Crow> removeList = new List<Crow>();
            foreach (Crow item in visibleCrows)
            {
                if (item.transform.position.y >= GetStartY() - (brickHeight * (row + 0.5f)))
                {
                    removeList.Add(item);
                }
                else
                {
                    item.Move(row);
                }
            }
            foreach (Crow item in removeList)
            {
                RemoveCrow(item);
            }
            removeList.Clear();
        }

        if (visibleThunder != null)
        {
            List<Thunder> removeList = new List<Thunder>();
            foreach (Thunder item in visibleThunder)
            {
                if (item.transform.position.y >= GetStartY() - (brickHeight * (row + 0.5f)))
                {
                    removeList.Add(item);
                }
                else
                {
                    item.Move(row);
                }
            }
            foreach (Thunder item in removeList)
            {
                RemoveThunder(item);
            }
            removeList.Clear();
        }


        // 행 숫자 계산.
        rowCount -= row;

        // Clamped at zero, so MoveEndBricks reads 0 as the end of the turn.
        if (rowCount <= 0)
        {
            rowCount = 0;
        }

        if (stageManager != null)
        {
            stageManager.UpdateRow(rowCount);
        }
    }

    /// <summary>
    /// Y of the spawn line, the centre of the top brick line. With the defaults it is offset.y +
    /// 360 - 30 = offset.y + 330.
    /// </summary>
    public float GetStartY()
    {
        return offset.y + (height / 2) - (brickHeight / 2);
    }

    /// <summary>
    /// Returns the first inactive pooled brick, or instantiates a new one parented to this manager,
    /// keeping its world position. Callers position, activate, Init and list it themselves; the
    /// Crow, Thunder, Bonus and Dummy pools follow the same scheme.
    /// </summary>
    public Brick GetBrick()
    {
        Brick t = null;

        for (int i = 0; i < brickObjects.Count; i++)
        {
            t = brickObjects[i];
            if (!t.gameObject.activeInHierarchy)
            {
                return t;
            }
        }

        t = Instantiate(prefabBrick);
        t.transform.SetParent(transform, true);
        brickObjects.Add(t);

        return t;
    }

    public int GetBrickCount()
    {
        return visibleBricks.Count;
    }

    /// <summary>
    /// Resyncs the wave size with the bricks visible right now.
    /// </summary>
    public void SetBrickCount()
    {
        brickCount = visibleBricks.Count;
    }

    // Brick 생성 갯수만큼 요청시 건내주는 함수.
    public Brick[] GetRandomBricks(int count)
    {
        // Shuffles a copy of visibleBricks and returns its first count entries as distinct bricks.
        // When fewer than count are visible, it returns all of them unshuffled, so the result can
        // be shorter than count.
        if (visibleBricks.Count >= count)
        {
            Brick[] tmp = new Brick[count];
            Brick[] bricks = visibleBricks.ToArray();

            int len = visibleBricks.Count;
            for (int i = 0; i < visibleBricks.Count; i++)
            {
                int rnd = Random.Range(0, len);
                Brick t = bricks[i];
                bricks[i] = bricks[rnd];
                bricks[rnd] = t;
            }

            for (int i = 0; i < count; i++)
            {
                tmp[i] = bricks[i];
            }

            return tmp;
        }

        return visibleBricks.ToArray();
    }

    /// <summary>
    /// Each brick calls this when its move ends. Once as many calls as visible bricks have arrived,
    /// the first visible brick's y decides the outcome: below DeadLine plays the game-over sound
    /// and effect; otherwise it plays the next sound and calls NextTurn while rows remain, or
    /// EndTurn when rowCount is 0. The list is cleared either way, and without a StageManager no
    /// turn action happens.
    /// </summary>
    public void MoveEndBricks(Brick brick)   // 이동이 끝난경우 갯수를 카운트하여 완료된것을 알리기위한 목적으로 제작됨.
    {
        if (MoveCompleteBricks != null)
        {
            MoveCompleteBricks.Add(brick);
            if (MoveCompleteBricks.Count == visibleBricks.Count)   // 전부 완료된경우.
            {
                if (stageManager != null)
                {
                    if (visibleBricks[0].transform.position.y < DeadLine())
                    {
                        if (gameoverClip != null)
                        {
                            SoundManager.Instance.PlaySound(gameoverClip, 0.4f, true);
                        }
                        GameOverEffect();
                    }
                    else
                    {
                        if (nextClip != null)
                        {
                            SoundManager.Instance.PlaySound(nextClip, 0.2f, true);
                        }

                        if (rowCount > 0)
                        {
                            stageManager.NextTurn();
                        }
                        else
                        {
                            stageManager.EndTurn();
                        }
                    }
                }
                MoveCompleteBricks.Clear();
            }
        }
    }

    /// <summary>
    /// Y below which a brick ends the game. With the defaults it is offset.y - 360 + 60 + 12 =
    /// offset.y - 288, one brick height above the bottom edge plus col units.
    /// </summary>
    public float DeadLine()
    {
        return offset.y - height / 2 + brickHeight + col;   // 맨위가 0이므로 col을 적게주면 내려가고 많이주면 올라간다.
    }

    /// <summary>
    /// Plays the particle matching brickType and deactivates the brick back into the pool. Then,
    /// unless the StageManager reports the rocket phase, it checks whether the field is now empty.
    /// </summary>
    public void RemoveBrick(Brick brick, int brickType = 0) // 0 == 일반블록     1 == 돈 블록   2 == 철블록
    {   // 파티클 생성
        if (particleManager != null)
        {
            if (brickType == 1) // 골드블럭일 경우.
            {
                particleManager.CreateGoldParticle(brick.transform.position);
            }
            else if (brickType == 2)    // 철블럭일 경우.
            {
                particleManager.CreateIronParticle(brick.transform.position);
            }
            else
            {
                particleManager.CreateBrickParticle(brick.transform.position);
            }
        }

        // 리스트에서 삭제
        if (visibleBricks != null)
        {
            visibleBricks.Remove(brick);
            brick.gameObject.SetActive(false);
        }

        // 로켓타입 발사 초기 연출인지 체크.
        bool isRocket = false;
        bool isRowUp = false;
        if (stageManager != null)
        {
            isRocket = stageManager.IsRocket();  // isfirstrocket
            isRowUp = stageManager.IsRowUp(); //isswiper
        }
        // 모든 블록이 없을경우.
        if (!isRocket)
        {
            if (visibleBricks.Count == 0)
            {
                // Clear rewards need a wave of at least 3 bricks. brickCount 3 gives panel 0 and 1
                // ball; 4 to 5 give panel 1 and 2 balls; 6 to 8 give panel 2 and 3 balls; 9 or
                // more give panel 3, 3 balls and 500 coins. While the panel's isShow is true,
                // CheckAvailable holds back the next row.
                if (brickCount > 2)
                {
                    int clearType = 0;  // 0심플 1조금나이스 2아주나이스 3끝내줌
                    if (brickCount <= 3)
                    {
                        clearType = 0;
                        stageManager.AddBall(1);
                    }
                    else if (brickCount <= 5)
                    {
                        clearType = 1;
                        stageManager.AddBall(2);
                    }
                    else if (brickCount <= 8)
                    {
                        clearType = 2;
                        stageManager.AddBall(3);
                    }
                    else
                    {
                        clearType = 3;
                        stageManager.AddBall(3);
                        GameManager.Instance.AddCoin(500);
                    }

                    if (clearUI != null)
                    {
                        clearUI.Show(clearType);
                    }
                }

                // RowUp 모드에서 모든 블록을 제거했을 경우 다음 스텝을 진행할 수 있도록 한다.
                if (isRowUp)
                {
                    stageManager.EndTurn();
                }
            }
        }
    }


    public Crow GetCrow()   // 까마귀 객체를 꺼내온다.
    {
        Crow t = null;

        for (int i = 0; i < crowObjects.Count; i++)
        {
            t = crowObjects[i];
            if (!t.gameObject.activeInHierarchy)
            {
                return t;
            }
        }

        t = Instantiate(prefabCrow);
        t.transform.SetParent(transform, true);
        crowObjects.Add(t);

        return t;
    }


    public void RemoveCrow(Crow crow) // 까마귀 객체를 제거한다.(파티클 생성 또한)
    {
        if (particleManager != null)
        {
            particleManager.CreateCrowParticle(crow.transform.position);   // 까마귀 파티클 생성.
        }

        if (visibleCrows != null)
        {
            visibleCrows.Remove(crow);
            crow.gameObject.SetActive(false);
        }
    }


    public Thunder GetThunder()
    {
        Thunder t = null;

        for (int i = 0; i < thunderObjects.Count; i++)
        {
            t = thunderObjects[i];
            if (!t.gameObject.activeInHierarchy)
            {
                return t;
            }
        }

        t = Instantiate(prefabThunder);
        t.transform.SetParent(transform, true);
        thunderObjects.Add(t);

        return t;
    }

    /// <summary>
    /// 폭발(파티클, 이펙트)
    /// </summary>
    public void ShowThunderEffect(bool isBrick, Vector3 position, params Vector3[] target)
    {
        // Draws one thunder particle from position to each target, so passing no targets draws
        // nothing.
        if (particleManager != null)
        {
            if (target != null)
            {
                for (int i = 0; i < target.Length; i++)
                {
                    particleManager.CreateThunderParticle(position, target[i], isBrick);
                }
            }
        }
    }

    /// <summary>
    /// Unlike RemoveBrick and RemoveCrow, no particle is spawned here.
    /// </summary>
    public void RemoveThunder(Thunder thunder)
    {
        if (visibleThunder != null)
        {
            visibleThunder.Remove(thunder);
            thunder.gameObject.SetActive(false);
        }
    }


    public Bonus GetBonus()
    {
        Bonus t = null;

        for (int i = 0; i < bonusObjects.Count; i++)
        {
            t = bonusObjects[i];
            if (!t.gameObject.activeInHierarchy)
            {
                return t;
            }
        }

        t = Instantiate(prefabBonus);
        t.transform.SetParent(transform, true);
        bonusObjects.Add(t);

        return t;
    }

    /// <summary>
    /// Deactivates the bonus. Unless isRevive is set, it spawns a Dummy of the same type at the
    /// bonus position and sets it moving; that Dummy then counts toward PickupDummy's balls and
    /// keeps CheckAvailable waiting until it is removed.
    /// </summary>
    public void RemoveBonus(Bonus bonus, int type, bool isRevive = false)
    {
        // 리스트에서 삭제
        if (visibleBonus != null)
        {
            visibleBonus.Remove(bonus);
            bonus.gameObject.SetActive(false);
        }

        if (!isRevive)
        {
            // 보너스 아이템들을 주우면 스테이지 매니져에게 정보를 넘겨주는 코드.
            // 추가적으로 더미를 생성해서 날아가도록 한다.
            Dummy t = GetDummy();
            if (t != null)
            {
                t.Init(this, bonus.transform.position, type);
                visibleDummy.Add(t);
                t.Move();
                
            }
        }
    }


    public Dummy GetDummy()
    {
        Dummy t = null;

        for (int i = 0; i < dummyObjects.Count; i++)
        {
            t = dummyObjects[i];
            if (!t.gameObject.activeInHierarchy)
            {
                return t;
            }
        }

        t = Instantiate(prefabDummy);
        t.transform.SetParent(transform, true);
        dummyObjects.Add(t);

        return t;
    }

    /// <summary>
    /// CheckAvailable and NextAfterCheckDummy wait until removals here have emptied visibleDummy.
    /// </summary>
    public void RemoveDummy(Dummy dummy)
    {
        // 리스트에서 삭제
        if (visibleDummy != null)
        {
            visibleDummy.Remove(dummy);
            dummy.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Credits balls for all dummies at once, each worth its type + 1 (types 0, 0 and 2 give 1 + 1
    /// + 3 = 5), then sends each one toward the StageManager's last ball position. Dummies stay in
    /// visibleDummy until removed, so with isNextTurn the next turn waits for them to finish.
    /// </summary>
    public void PickupDummy(bool isNextTurn = false)
    {
        if (visibleDummy != null)
        {
            //마지막 최근에 떨어진 ball위치를 stageManager에게 물어본다
            Vector3 lastPosition = stageManager.GetLastPosition();
            if (stageManager != null)
            {
                int pickupCount = 0;    // brick 모드에서 정해진 틱안에 더미를 주었던 계산식 (속도 빠른 모드를 대비해 빼둠)
                for (int i = 0; i < visibleDummy.Count; i++)
                {
                   pickupCount += visibleDummy[i].GetDummyType() + 1;
                }
                stageManager.AddBall(pickupCount);
            }

            for (int i = 0; i < visibleDummy.Count; i++)
            {
                visibleDummy[i].Pickup(lastPosition);    //해당위치에 가도록 인자로 넘겨준다
            }

            if (isNextTurn)
            {
                StartCoroutine("NextAfterCheckDummy");
            }
        }
    }

    /// <summary>
    /// Polls once per frame until visibleDummy is empty, then starts the next turn.
    /// </summary>
    IEnumerator NextAfterCheckDummy()
    {
        while (visibleDummy.Count > 0)
        {
            yield return null;
        }

        if (stageManager != null)
        {
            stageManager.NextTurn();
        }
    }

    void GameOverEffect() // 마지막 죽을 시점.
    {
        StartCoroutine("GameOverAsync");
    }

    /// <summary>
    /// Plays each brick's collision effect in turn, with a delay that scales with the count. For
    /// example, 30 bricks give delay 0.5, so 0.05 s between bricks and 1.5 s in all, before
    /// GameOver receives the final rowCount.
    /// </summary>
    IEnumerator GameOverAsync()
    {
        float delay = visibleBricks.Count / 60f;
        for (int i = 0; i < visibleBricks.Count; i++)
        {
            visibleBricks[i].CollisionEffect(true);
            yield return new WaitForSeconds(0.1f * delay);
        }
        stageManager.GameOver(rowCount);
    }

    /// <summary>
    /// Editor-only drawing of the area border and grid lines, centred on this transform plus
    /// offset. It also refreshes row and col from the inspector values.
    /// </summary>
    public void OnDrawGizmos()
    {
        row = (int)(width / brickWidth);    // row수 계산.
        col = (int)(height / brickHeight);  // col수 계산.

        float left = (offset.x + transform.position.x) - (width / 2);
        float right = (offset.x + transform.position.x) + (width / 2);
        float top = (offset.y + transform.position.y) + (height / 2);
        float bottom = (offset.y + transform.position.y) - (height / 2);

        Gizmos.color = gizmoColor;
        // 좌우 상하 표시 라인.
        Gizmos.DrawLine(new Vector3(left, top, transform.position.z), new Vector3(right, top, transform.position.z));
        Gizmos.DrawLine(new Vector3(left, bottom, transform.position.z), new Vector3(right, bottom, transform.position.z));
        Gizmos.DrawLine(new Vector3(left, top, transform.position.z), new Vector3(left, bottom, transform.position.z));
        Gizmos.DrawLine(new Vector3(right, top, transform.position.z), new Vector3(right, bottom, transform.position.z));

        // col, row 표시 라인.
        for (int i = 1; i < col; i++)
        {
            Gizmos.DrawLine(new Vector3(left, top - (brickHeight * i), transform.position.z), new Vector3(right, top - (brickHeight * i), transform.position.z));

            for (int j = 1; j < row; j++)
            {
                Gizmos.DrawLine(new Vector3(left + (brickWidth * j), top, transform.position.z), new Vector3(left + (brickWidth * j), bottom, transform.position.z));
            }
        }
    }
}
