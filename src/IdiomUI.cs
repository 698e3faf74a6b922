/*
 * Runs one idiom-fill board. ShowQuastion lays out a level's cells and a bar of word tiles, a cell
 * click selects a blank cell, and a tile click writes its word into the selected cell. Progress
 * lives in answerDatas, which runs parallel to allDatas, so entry i of one always describes the
 * same cell as entry i of the other. After each placement the code looks for a completed run of
 * four correct cells to mark and test for a win, or shakes filled runs holding wrong words, then
 * moves the selection on. When every cell is filled without a win, the lost callback fires.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Board controller. A cell's index is row*10+column. Horizontal neighbours are ±1 and vertical
/// neighbours are ±10, and every scan is kept to 0..60 and a row's scan to its row. An idiom is a
/// run of exactly four cells.
/// </summary>
public class IdiomUI : MonoBehaviour
{
    /// <summary>
    /// Its children become grids in child order, so child n must be the cell with index n.
    /// </summary>
    public Transform idiomArea;
    /// <summary>
    /// Its children are the word tiles. ShowQuastion fills the first ones in sorted word order, so
    /// there must be at least as many children as solution cells.
    /// </summary>
    public Transform wordArea;
    /// <summary>
    /// Highlight moved onto the selected cell by SetCheck. It is hidden once no blank cell remains
    /// and shown again by ShowQuastion and Resurgence.
    /// </summary>
    public Transform effet;
    /// <summary>
    /// check marks the selected cell, quastion an open solution cell, right and wrong a placed
    /// word, defult a fixed cell and empty an unused cell; SetCheck tells placed cells apart by
    /// comparing against right and wrong.
    /// </summary>
    public Sprite defult, check, empty,right,wrong,quastion;
    
    private List<Transform> grids;
    private List<Transform> words;

    private List<IdimLevel.ItemData> allDatas;//题库
    private List<IdimLevel.ItemData> wordDatas;//要点击的文字
    /// <summary>
    /// For solution cells it holds fresh copies whose word starts empty and records the player's
    /// placement, while fixed cells share the level's own entry, whose word is already set.
    /// </summary>
    private List<IdimLevel.ItemData> answerDatas;//点击文字所存储向的格子
    
    /// <summary>
    /// Set once the win path has run, it stops CheckEnd from reporting a loss and SetRightWords
    /// from reporting a second win.
    /// </summary>
    private bool isWin;//是否成功的结束了
    private Action win;//成功
    private Action lost;//失败（全部点完）

    private HorizontalLayoutGroup group;
    private ContentSizeFitter fitter;
    private GridLayoutGroup layoutGroup;//针对客户端适配问题出现的BUG

    private void Start()
    {
        grids = new List<Transform>();
        words = new List<Transform>();
        allDatas = new List<IdimLevel.ItemData>();
        wordDatas = new List<IdimLevel.ItemData>();
        wrongIndexs = new List<int>();
       
        for (var i = 0; i < idiomArea.childCount; i++)
        {
            grids.Add(idiomArea.GetChild(i));
        }

        for (var i = 0; i < wordArea.childCount; i++)
        {
            words.Add(wordArea.GetChild(i));
        }
        
        answerDatas = new List<IdimLevel.ItemData>();
        
        // Resurgence runs whenever this stream publishes true.
        GameManager.instance.IdiomResurgence.Subscribe(a =>
        {
            if (a)
            {
                Resurgence();
            }
        });
        group = wordArea.GetComponent<HorizontalLayoutGroup>();
        fitter = wordArea.GetComponent<ContentSizeFitter>();
        layoutGroup = idiomArea.GetComponent<GridLayoutGroup>();
    }

    /// <summary>
    /// -1 means no cell is selected, and GetCheckId treats only values above 0 as a selection.
    /// </summary>
    private int checkId = -1;//当前选中ID
    //提示
    public void OnHint()
    {
        // Behaves as if the tile belonging to the selected cell were pressed, so the cell receives
        // its own correct word.
        OnAnswerButton(checkId)();
    }

    /// <summary>
    /// Resets all per-level state and must run before any cell or tile is clicked; w and l are kept
    /// as the win and loss callbacks.
    /// </summary>
    public void ShowQuastion(IdimLevel level,Action w,Action l)
    {
        answerDatas.Clear();
        allDatas.Clear();
        wordDatas.Clear();
        wrongIndexs.Clear();
        checkId = -1;
        effet.gameObject.SetActive(true);
        isWin = false;
        win = w;
        lost = l;
        allDatas = new List<IdimLevel.ItemData>(level.itemData);
        wordDatas = level.itemData.FindAll(x=>x.isSloution);
        // Duplicate words end up on adjacent tiles, and BackOne chooses between the first and last
        // tile holding a word.
        wordDatas.Sort((x, y) => x.word.CompareTo(y.word));//由小到大
        SetEmpty();
        for (var i = 0; i < allDatas.Count; i++)
        {
            var grid = grids[allDatas[i].index];
            if (allDatas[i].isSloution)//是格子
            {
                grid.GetComponent<Image>().sprite = quastion;
                grid.GetComponent<Button>().interactable = true;
                grid.GetComponent<Button>().onClick.RemoveAllListeners();
                grid.GetComponent<Button>().onClick.AddListener(OnCheckButton(allDatas[i].index));
                // A separate blank entry keeps the player's placement apart from the correct word
                // kept in allDatas.
                IdimLevel.ItemData ci = new IdimLevel.ItemData();
                ci.index = allDatas[i].index;
                ci.isSloution = allDatas[i].isSloution;
                ci.word = "";
                answerDatas.Add(ci);
            }
            else
            {
                grid.GetComponent<Image>().sprite = defult;
                grid.GetComponentInChildren<Text>().text = allDatas[i].word;
                answerDatas.Add(allDatas[i]);
            }
        }

        for (var i = 0; i < wordDatas.Count; i++)
        {
            words[i].gameObject.SetActive(true);
            words[i].GetComponentInChildren<Text>().text = wordDatas[i].word;
            words[i].GetComponentInChildren<Text>().transform.localScale = Vector3.one;
            words[i].GetComponent<Button>().interactable = true;
            words[i].GetComponent<Button>().onClick.RemoveAllListeners();
            // The listener carries the index of the cell that owns this word, not the tile
            // position, and OnAnswerButton looks the word up by that index.
            words[i].GetComponent<Button>().onClick.AddListener(OnAnswerButton(wordDatas[i].index));
        }

        // checkId is still -1 here, so GetCheckId skips its nearness pass.
        var firstId = GetCheckId();
        if (firstId != -1)
        {
            SetCheck(firstId);
        }
        
        // After 0.1 s the layout components have placed this level's cells and tiles; they stay
        // off until CheckEnd or SetRightWords switches them back on at the end of the level.
        Observable.Timer(TimeSpan.FromSeconds(0.1f)).Subscribe(_ => {
            group.enabled = false;
            fitter.enabled = false;
            layoutGroup.enabled = false;
        });

        // Tutorial tip for the first tile, shown only while NewIdiomClick is 0; SetRightWords sets
        // it to 1 on the first win.
        if (GameData.Instance.NewIdiomClick == 0)
        {
            Observable.Timer(TimeSpan.FromSeconds(0.8f)).Subscribe(_ =>
            {
                GameManager.instance.ShowIdionGV(words[0].GetComponent<RectTransform>(), "点击，组成第一个成语");
            });
        }
    }
    
    //设置格子状态
    private void SetCheck(int id)
    {
        // The previous cell's look is touched only when a different cell is being selected.
        if (checkId >= 0 && checkId!=id)//上一个
        {
            var lastGrid = grids[checkId].GetComponent<Image>();
            if (lastGrid.sprite != right && lastGrid.sprite != wrong)//正确错误有占位说明
            {
                lastGrid.sprite = quastion;
            }
        }
        
        checkId = id;
        grids[id].GetComponent<Image>().sprite = check;
        effet.position = grids[id].position;
    }

    private bool canShake = true;
    private UnityEngine.Events.UnityAction OnCheckButton(int id)
    {
        return () =>
        {
            // Pressing a cell first sends any word it holds back to the tile bar, so a filled cell
            // becomes blank and selected.
            BackOne(id);
            SetCheck(id);
            OnClick();
        };
    }

    private UnityEngine.Events.UnityAction OnAnswerButton(int id)
    {
        return () =>
        {
            BackOne(checkId);//先回退
            // question is the correct word of the selected cell and answer the word of the pressed
            // tile. Equal words count as correct even when the tile belongs to another cell with
            // the same word.
            var question = allDatas.Find(x => x.index == checkId).word;
            var answer = wordDatas.Find(x => x.index == id).word;
            if (question == answer)//答题正确
            {
                // The position found in allDatas is used on answerDatas too, relying on both lists
                // sharing order.
                var qid = allDatas.FindIndex(x => x.index == checkId);
                grids[checkId].GetComponentInChildren<Text>().text = question;
                grids[checkId].GetComponent<Image>().sprite = quastion;
                answerDatas[qid].word = question;
                // CheckIdiomFull may reach the win path through SetRightWords; since it runs
                // before CheckEnd below, a winning last placement sets isWin first and no loss is
                // reported.
                CheckIdiomFull(checkId);
                var tid = GetCheckId();
                if (tid != -1)//还能找到答案
                {
                    SetCheck(tid);
                }
                else//全部点完了
                {
                    effet.gameObject.SetActive(false);
                }
            }
            else
            {
                var aid = allDatas.FindIndex(x => x.index == checkId);
                grids[checkId].GetComponentInChildren<Text>().text = answer;
                grids[checkId].GetComponent<Image>().sprite = wrong;
                answerDatas[aid].word = answer;
                // The wrong word stays in the cell with the wrong sprite; CheckWrongIdiom records
                // the cell and may shake its filled runs.
                CheckWrongIdiom(checkId);
                if (GameData.Instance.NewIdiomRevocation == 0)
                {
                    GameManager.instance.ShowIdionGV(grids[checkId].GetComponent<RectTransform>(), "点击错误的文案，可以重新选择想要的答案");

                }
            }
            // The pressed tile is disabled and shrunk whether the word was right or wrong, since
            // the word now occupies a cell.
            TextMoveBack(words[wordDatas.FindIndex(x=>x.index == id)]);
            CheckEnd();
            if (GameData.Instance.NewIdiomClick == 0)
            {
                GameManager.instance.ShowIdionGV(words[1].GetComponent<RectTransform>(), "点击，组成第一个成语");

            }
            OnClick();
        };
    }

    private void BackOne(int id)
    {
        // Only a cell holding a placed word matches; for a blank cell BackOne does nothing.
        var qid = answerDatas.FindIndex(x => x.index == id && x.word.Length > 0);//已经答过了
        if (qid > -1)
        {
            // With duplicate tiles for one word this finds the used copy: if the first matching
            // tile is still visible (text scale above 0.5), the last matching tile is restored,
            // else the first. For two tiles with the same word at positions 3 and 4, tile 3 still
            // shown means tile 4 was used.
            if (words[wordDatas.FindIndex(x => x.word == answerDatas[qid].word)].GetComponentInChildren<Text>().transform.localScale.x > 0.5f)
            {
                TextMoveOut(words[wordDatas.FindLastIndex(x => x.word == answerDatas[qid].word)]);
            }
            else
            {
                TextMoveOut(words[wordDatas.FindIndex(x => x.word == answerDatas[qid].word)]);

            }
            answerDatas[qid].word = "";
            grids[answerDatas[qid].index].GetComponentInChildren<Text>().text = "";
            grids[answerDatas[qid].index].GetComponent<Image>().sprite = quastion;
            wrongIndexs.Remove(answerDatas[qid].index);//重新选的话 需要移除错误数据
            // The first undo ends the undo tutorial: the finger hint shows once and
            // NewIdiomRevocation becomes 1, which also stops OnAnswerButton from showing the undo
            // tip.
            if (GameData.Instance.NewIdiomRevocation == 0)
            {
                GameManager.instance.HintFinger();
                GameData.Instance.NewIdiomRevocation = 1;
            }
        }
    }
    /// <summary>
    /// Marks a tile as used by disabling it and scaling its text to 0 over 0.5 s; that scale is
    /// what BackOne reads to tell used tiles apart.
    /// </summary>
    private void TextMoveBack(Transform t)
    {
        t.GetComponent<Button>().interactable = false;
        t.GetComponentInChildren<Text>(true).transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
    }
    
    /// <summary>
    /// Reverse of TextMoveBack: the tile becomes clickable again and its text grows back to full
    /// size.
    /// </summary>
    private void TextMoveOut(Transform t)
    {
        t.GetComponent<Button>().interactable = true;
        t.GetComponentInChildren<Text>().transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
    }
    
    
    //获取下一个该选择的，只要上下左右有问题就先选有问题的，全部正确就选择离远想近的
    private int GetCheckId()
    {
        //获取首先没有选择的
        var d = answerDatas.FindAll(x => x.word == "");
        // Blank entries can only be solution cells, since fixed cells carry their word; none left
        // gives -1.
        if (d.Count <= 0)
        {
            return -1;
        }
        // Prefers a blank cell whose index is within 3 of the current one or in the same column;
        // for checkId 23 that is any of 20 to 26 or any index ending in 3.
        if (checkId > 0)
        {
            var a = d.Find(x => Math.Abs(x.index - checkId) <= 3 || x.index % 10 == checkId % 10);
            if (a!=null)
            {
                return a.index;
            }
        }

        // Otherwise the first blank cell IsCheck accepts, and failing that the first blank cell in
        // level order.
        for (int i = 0; i < d.Count; i++)
        {
            if (IsCheck(d[i].index))
            {
                return d[i].index;
            }
        }

        return d[0].index;
    }

    /// <summary>
    /// True only when no cell in the contiguous runs up to three steps left, right, up and down is
    /// a solution cell, filled or not. Each scan stops at the 0..60 bound, the row end, or a cell
    /// absent from the level; for id 23 with solution cell 22 present it returns false.
    /// </summary>
    private bool IsCheck(int id)
    {
        for (int i = 1; i < 4; i++)
        {
            var neighbour = id - i;
            if (neighbour < 0 || neighbour > 60 || neighbour / 10 != id / 10)
            {
                break;
            }
            var a = answerDatas.Find(x => x.index == neighbour);
            if (a == null)
            { 
                break;
            }
            if (a.isSloution)
            {
                return false;
            }
        }
        for (int i = 1; i < 4; i++)
        {
            var neighbour = id + i;
            if (neighbour < 0 || neighbour > 60 || neighbour / 10 != id / 10)
            {
                break;
            }
            var a = answerDatas.Find(x => x.index == neighbour);
            if (a == null)
            {
                break;
            }
            if (a.isSloution)
            {
                return false;
            }
        }
        for (int i = 1; i < 4; i++)
        {
            var neighbour = id - i*10;
            // Vertical scans need only the 0..60 bound, since a step of 10 keeps the column.
            if (neighbour < 0 || neighbour > 60)
            {
                break;
            }
            var a = answerDatas.Find(x => x.index == neighbour);
            if (a == null)
            {
                break;
            }
            if (a.isSloution)
            {
                return false;
            }
        }
        for (int i = 1; i < 4; i++)
        {
            var neighbour = id + i*10;
            if (neighbour < 0 || neighbour > 60)
            {
                break;
            }
            var a = answerDatas.Find(x => x.index == neighbour);
            if (a == null)
            {
                break;
            }
            if (a.isSloution)
            {
                return false;
            }
        }
        return true;
    }
    
    
    

    //没点完就直接返回
    private void CheckEnd()
    {
        // Any blank cell means the level is still running.
        for (int i = 0; i < answerDatas.Count; i++)
        {
            if (answerDatas[i].word == "")
            {
                return;
            }
        }

        if (!isWin)//如果是胜利就不做通知
        {
            // Every cell is filled but not all correctly, so the loss is reported and the layout
            // components are switched back on.
            lost?.Invoke();
            group.enabled = true;
            fitter.enabled = true;
            layoutGroup.enabled = true;
        }
    }
    
    
    //错误的话，这个成语上下或者左右是不是有完整成语
    private List<int> wrongIndexs;//需要定频震动
    /// <summary>
    /// The cell stays recorded even while a shake is running, and every recorded cell is re-checked
    /// on the next wrong placement once canShake is true again; BackOne removes a cell when its
    /// word is taken back.
    /// </summary>
    private void CheckWrongIdiom(int index)
    {
        if (!wrongIndexs.Contains(index))
        {
            wrongIndexs.Add(index);
        }

        if (!canShake)
        {
            return;
        }
        List<int> isShakeArea = new List<int>();
        for (int i = 0; i < wrongIndexs.Count; i++)
        {
            CheckIdiomWrong(wrongIndexs[i], isShakeArea);
        }

        Shakes(isShakeArea);
    }
    //判断这个id的左右以及上下是否有四个错的，有的话将四个数值都加入到数组
    private void CheckIdiomWrong(int id, List<int> allWrongs)
    {
        // Collects id plus filled neighbours (any non-empty word, fixed cells included) up to a
        // gap, and adds a run of exactly four. For wrong cell 23 with 20, 21 and 22 filled and 24
        // empty, cells 20 to 23 are added; with 24 filled too, the run of five adds nothing.
        var oneArea = new List<int>();
        oneArea.Add(id);
        for (int i = 1; i < 4; i++)
        {
            var a = id - i;
            if (a < 0 || a > 60 || a / 10 != id / 10)
            {
                break;
            }

            var d = answerDatas.Find(x => x.index == a && x.word.Length>0);
            if (d == null)
            {
                break;
            }
            if (!oneArea.Contains(a))
            {
                oneArea.Add(a);
            }
        }
        for (int i = 1; i < 4; i++)
        {
            var a = id + i;
            if (a < 0 || a > 60 || a / 10 != id / 10)
            {
                break;
            }

            var d = answerDatas.Find(x => x.index == a && x.word.Length>0);
            if (d == null)
            {
                break;
            }
            if (!oneArea.Contains(a))
            {
                oneArea.Add(a);
            }
        }
        if (oneArea.Count == 4)
        {
            for (int i = 0; i < oneArea.Count; i++)
            {
                if (!allWrongs.Contains(oneArea[i]))
                {
                    allWrongs.Add(oneArea[i]);
                }
            }
        }
        // The same list is reused for the vertical run, starting again from id alone.
        oneArea.Clear();
        oneArea.Add(id);
        for (int i = 1; i < 4; i++)
        {
            var a = id - i*10;
            if (a < 0 || a > 60)
            {
                break;
            }

            var d = answerDatas.Find(x => x.index == a && x.word.Length>0);
            if (d == null)
            {
                break;
            }
            if (!oneArea.Contains(a))
            {
                oneArea.Add(a);
            }
        }
        for (int i = 1; i < 4; i++)
        {
            var a = id + i*10;
            if (a < 0 || a > 60)
            {
                break;
            }

            var d = answerDatas.Find(x => x.index == a && x.word.Length>0);
            if (d == null)
            {
                break;
            }
            if (!oneArea.Contains(a))
            {
                oneArea.Add(a);
            }
        }
        if (oneArea.Count == 4)
        {
            for (int i = 0; i < oneArea.Count; i++)
            {
                if (!allWrongs.Contains(oneArea[i]))
                {
                    allWrongs.Add(oneArea[i]);
                }
            }
        }
    }

    //直接摇
    private void Shakes(List<int> wrongs)
    {
        if (wrongs.Count > 0)
        {
            // canShake stays false until a shake tween completes, so CheckWrongIdiom starts no
            // overlapping shake.
            canShake = false;
            for (int i = 0; i < wrongs.Count; i++)
            {
                // Moves 4 units right and back; four yoyo loops of 0.1 s end at the start
                // position.
                grids[wrongs[i]].DOLocalMoveX(grids[wrongs[i]].localPosition.x + 4, 0.1f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
                {
                    canShake = true;
                });
            }
        }
    }


    //正确的话判断对应方向能否形成成语
    private void CheckIdiomFull(int id)
    {
        // Counts id plus neighbours GetOneRight accepts, left then right, stopping at the first
        // gap or mismatch; exactly four marks the run right, so a longer correct stretch is not
        // marked.
        var oneArea = new List<int>();
        oneArea.Add(id);
        for (int i = 1; i < 4; i++)
        {
            var a = id - i;
            if (a < 0 || a > 60 || a / 10 != id / 10)
            {
                break;
            }

            if (!GetOneRight(a))//如果不是正确的就返回不加
            {
                break;
            }
            oneArea.Add(a);
        }
        for (int i = 1; i < 4; i++)
        {
            var a = id + i;
            if (a < 0 || a > 60 || a / 10 != id / 10)
            {
                break;
            }

            if (!GetOneRight(a))
            {
                break;
            }
            oneArea.Add(a);
        }
        if (oneArea.Count == 4)
        {
            SetRightWords(oneArea);
            // Locking the cell keeps a completed idiom from being taken back by a click.
            grids[id].GetComponent<Button>().interactable = false;
        }



        var anoOne = new List<int>();
        anoOne.Add(id);
        for (int i = 1; i < 4; i++)
        {
            var a = id - i*10;
            if (a < 0 || a > 60)
            {
                break;
            }

            if (!GetOneRight(a))
            {
                break;
            }
            anoOne.Add(a);
        }
        for (int i = 1; i < 4; i++)
        {
            var a = id + i*10;
            if (a < 0 || a > 60)
            {
                break;
            }

            if (!GetOneRight(a))
            {
                break;
            }
            anoOne.Add(a);
        }
        if (anoOne.Count == 4)
        {
            SetRightWords(anoOne);
            grids[id].GetComponent<Button>().interactable = false;
        }
        
    }

    //判断每一个是不是已经正确了
    private bool GetOneRight(int index)
    {
        // Cells absent from the level count as wrong so runs end at gaps, while fixed cells count
        // as right.
        var all = answerDatas.Find(x => x.index == index);
        if (all != null)
        {
            if (!all.isSloution)//如果不是格子直接返回正确
            {
                return true;
            }
            else
            {
                if (all.word == allDatas.Find(x => x.index == all.index).word)
                {
                    return true;
                }
                return false;
            }
        }

        return false;
    }

    private void SetRightWords(List<int> indexs)
    {
        for (int i = 0; i < indexs.Count; i++)
        {
            var img = grids[indexs[i]].GetComponent<Image>();
            img.sprite = right;
            // Fades to half over 0.5 s, then after 0.5 s three yoyo loops run 0.5 to 1 to 0.5 to
            // 1, ending opaque.
            img.DOFade(0.5f, 0.5f);
            img.DOFade(1, 0.5f).SetLoops(3, LoopType.Yoyo).SetDelay(0.5f);
        }

        if (!isWin)//不是胜利状态才检测
        {
            // The win test compares by position, so it needs answerDatas and allDatas in the same
            // order, and it only runs when a run of four has just been completed.
            for (int i = 0; i < answerDatas.Count; i++)
            {
                if (answerDatas[i].word != allDatas[i].word)
                {
                    return;
                }
            }

            if (GameData.Instance.NewIdiomClick == 0)
            {
                GameManager.instance.HintFinger();
                GameData.Instance.NewIdiomClick = 1;
            }
            isWin = true;
            win?.Invoke();
            group.enabled = true;
            fitter.enabled = true;
            layoutGroup.enabled = true;
            // The board is blanked right after the win callback.
            SetEmpty();
        }
    }
    
    

    //复活，把自动点击把剩余的全部点完
    public void Resurgence()
    {
        // Every cell whose placement differs from the correct word, blank or wrong, is clicked:
        // wrong words go back to the tile bar, blank cells are only reselected, and the last such
        // cell in level order ends up selected.
        for (int i = 0; i < answerDatas.Count; i++)
        {
            if (answerDatas[i].word!=allDatas[i].word)
            {
                OnCheckButton(answerDatas[i].index)();
            }
        }
        effet.gameObject.SetActive(true);
    }

    /// <summary>
    /// Puts every cell in the unused state and hides all tiles, and ShowQuastion then rebuilds only
    /// what the level uses.
    /// </summary>
    private void SetEmpty()
    {
        for (int i = 0; i < grids.Count; i++)
        {
            grids[i].GetComponent<Image>().sprite = empty;
            grids[i].GetComponentInChildren<Text>().text = "";
            grids[i].GetComponent<Button>().interactable = false;
        }

        for (int i = 0; i < words.Count; i++)
        {
            words[i].gameObject.SetActive(false);
        }
    }

    private void OnClick()
    {
        AudioController.Play("Tap");
    }
}
