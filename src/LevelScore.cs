/*
 * Drives the star bar. Each frame it reads elapsed whole seconds in timed mode, or moves in the
 * other modes. It updates the remaining-per-star labels and computes the bar width FillAmount.
 * Each star icon drops once its threshold is passed. The width is piecewise linear: FillWidth at
 * zero, Star3BarPos at the star-3 threshold, Star2BarPos at star 2, and toward Star1BarPos at star
 * 1. Past that it keeps shrinking until the limit, then it is zero. The Derrubou flags make each
 * drop happen once. Hovering fades in the hint and dims the bar.
 */
using DG.Tweening;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelScore : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    [Header("UI")]
    public Image FillBar;
    public Image Halo;
    public RectTransform FillBarRectTransform;
    public CanvasGroup MovesHint;
    public CanvasGroup FillBarCanvasGroup;

    public TextMeshProUGUI Moves3Star;
    public TextMeshProUGUI Moves2Star;
    public TextMeshProUGUI Moves1Star;
    public RectTransform Star3Image;
    public RectTransform Star2Image;
    public RectTransform Star1Image;

    [Header("Config")]
    public float Star3BarPos = 116f;
    public float Star2BarPos = 62f;
    public float Star1BarPos = 13f;
    public float FillWidth = 166f;

    [Header("Runtime")]
    private float FillAmount = 1;
    public bool DerrubouStar3 = false;
    public bool DerrubouStar2 = false;
    public bool DerrubouStar1 = false;
    /// <summary>
    /// Guards so that only one width tween runs at a time. The bar catches up in 0.5 s steps.
    /// </summary>
    private bool Animating = false;
    public int MovementsLeft;
    public int TimeLeft;

    public static LevelScore instance;

    public void Awake()
    {
        // The most recent LevelScore to wake is the one other code reaches through instance.
        instance = this;
    }

    // Use this for initialization
    void Start () {
        FillBar.fillAmount = 166f;
        // The hint stays hidden until the pointer enters.
        MovesHint.alpha = 0;
    }
	
	void FixedUpdate () {
		
	}

    void Update()
    {
        if (Main.main.Player.SaveData.GameMode == GameMode.gmTimed)
        {
            Moves3Star.text = Utils.SecondsToTimeText(Board.board.Info.Star3Time - (int)Board.board.Statistics.TimePlaying);
            Moves2Star.text = Utils.SecondsToTimeText(Board.board.Info.Star2Time - (int)Board.board.Statistics.TimePlaying);
            Moves1Star.text = Utils.SecondsToTimeText(Board.board.Info.Star1Time - (int)Board.board.Statistics.TimePlaying);
        }
        else
        {
            // SetText with a format and a number fills the label without building a new string
            // each frame. Once a threshold is passed the value goes negative, but that star's
            // label is hidden by then.
            Moves3Star.SetText("{0}", Board.board.Info.Star3Moves - Board.board.Statistics.Movements);
            Moves2Star.SetText("{0}", Board.board.Info.Star2Moves - Board.board.Statistics.Movements);
            Moves1Star.SetText("{0}", Board.board.Info.Star1Moves - Board.board.Statistics.Movements);
        }

        if (Main.main.Player.SaveData.GameMode == GameMode.gmTimed)
        {
            int _time = 0;

            // Elapsed time is truncated to whole seconds, so thresholds are crossed on second
            // boundaries.
            _time = (int)Board.board.Statistics.TimePlaying;
            TimeLeft = Board.board.Info.TimeLimit - _time;
            if (_time <= Board.board.Info.Star3Time)
            {
                // The first segment goes from 166 to 116 with the defaults. With Star3Time 60,
                // second 30 gives 166 - 50 × 0.5 = 141.
                FillAmount = FillWidth - (FillWidth - Star3BarPos) * ((float)_time / Board.board.Info.Star3Time);
            }
            else if (_time <= Board.board.Info.Star2Time)
            {
                if (!DerrubouStar3)
                {
                    DerrubouStar3 = true;
                    MasterAudio.PlaySound("sfx_starlost");
                    // The icon jumps to a random x offset from -100 to 99, 300 units down, arc
                    // height 150, over 3 s. It is then disabled, while its parent group fades out
                    // during the last 1.5 s.
                    Star3Image.DOLocalJump(new Vector3(UnityEngine.Random.Range(-100, 100), -300, 0), 150, 1, 3).SetRelative().OnComplete(() =>
                    {
                        Star3Image.gameObject.SetActive(false);
                    });
                    Star3Image.transform.parent.GetComponent<CanvasGroup>().DOFade(0, 1.5f).SetDelay(1.5f);
                    Moves3Star.gameObject.SetActive(false);
                }

                // The second segment goes from Star3BarPos to Star2BarPos. The formulas assume the
                // thresholds increase strictly from star 3 to star 1.
                FillAmount = Star3BarPos - (Star3BarPos - Star2BarPos) * ((float)(Board.board.Info.Star3Time - _time) / (Board.board.Info.Star3Time - Board.board.Info.Star2Time));
            }
            else
            {
                if (!DerrubouStar2)
                {
                    DerrubouStar2 = true;
                    MasterAudio.PlaySound("sfx_starlost");
                    Star2Image.DOLocalJump(new Vector3(UnityEngine.Random.Range(-100, 100), -300, 0), 150, 1, 3).SetRelative().OnComplete(() =>
                    {
                        Star2Image.gameObject.SetActive(false);
                    });
                    Star2Image.transform.parent.GetComponent<CanvasGroup>().DOFade(0, 1.5f).SetDelay(1.5f);
                    Moves2Star.gameObject.SetActive(false);
                }

                if (_time <= Board.board.Info.TimeLimit)
                {
                    // Past the star-2 time this line continues linearly, dropping past Star1BarPos
                    // after the star-1 time until TimeLimit.
                    FillAmount = Star2BarPos - (Star2BarPos - Star1BarPos) * ((float)(Board.board.Info.Star2Time - _time) / (Board.board.Info.Star2Time - Board.board.Info.Star1Time));
                }
                else
                {
                    FillAmount = 0f;
                    Halo.DOFade(0, 0.5f);
                }
            }

            // The last star depends only on TimeLeft, not on which bar segment is active.
            if (TimeLeft <= 0)
            {
                if (!DerrubouStar1)
                {
                    DerrubouStar1 = true;
                    Star1Image.DOLocalJump(new Vector3(UnityEngine.Random.Range(-100, 100), -300, 0), 150, 1, 3).SetRelative().OnComplete(() =>
                    {
                        Star1Image.gameObject.SetActive(false);
                    });
                    Star1Image.transform.parent.GetComponent<CanvasGroup>().DOFade(0, 1.5f).SetDelay(1.5f);
                    Moves1Star.gameObject.SetActive(false);
                    MasterAudio.PlaySound("sfx_starlost");
                }
            }
        }
        else
        {
            int _movements = 0;

            // After the board leaves bsPlaying, the move count frozen at level completion is used,
            // so the bar stops changing.
            _movements = Board.board.Status == BoardStatus.bsPlaying ? Board.board.Statistics.Movements : Board.board.Statistics.MovementsOnLevelCompleted;

            MovementsLeft = Board.board.Info.MovementsLimit - _movements;
            if (_movements <= Board.board.Info.Star3Moves)
            {
                // For example, with Star3Moves 10, Star2Moves 15 and 12 moves, the next segment
                // gives 116 - 54 × (-2 / -5) = 94.4.
                FillAmount = FillWidth - (FillWidth - Star3BarPos) * ((float)_movements / Board.board.Info.Star3Moves);
            }
            else if (_movements <= Board.board.Info.Star2Moves)
            {
                if (!DerrubouStar3)
                {
                    DerrubouStar3 = true;
                    MasterAudio.PlaySound("sfx_starlost");
                    Star3Image.DOLocalJump(new Vector3(UnityEngine.Random.Range(-100, 100), -300, 0), 150, 1, 3).SetRelative().OnComplete(() =>
                    {
                        Star3Image.gameObject.SetActive(false);
                    });
                    Star3Image.transform.parent.GetComponent<CanvasGroup>().DOFade(0, 1.5f).SetDelay(1.5f);
                    Moves3Star.gameObject.SetActive(false);
                }

                FillAmount = Star3BarPos - (Star3BarPos - Star2BarPos) * ((float)(Board.board.Info.Star3Moves - _movements) / (Board.board.Info.Star3Moves - Board.board.Info.Star2Moves));
            }
            else
            {
                if (!DerrubouStar2)
                {
                    DerrubouStar2 = true;
                    MasterAudio.PlaySound("sfx_starlost");
                    Star2Image.DOLocalJump(new Vector3(UnityEngine.Random.Range(-100, 100), -300, 0), 150, 1, 3).SetRelative().OnComplete(() =>
                    {
                        Star2Image.gameObject.SetActive(false);
                    });
                    Star2Image.transform.parent.GetComponent<CanvasGroup>().DOFade(0, 1.5f).SetDelay(1.5f);
                    Moves2Star.gameObject.SetActive(false);                
                }
            
                // Beyond the move limit the bar is empty and the halo fades out.
                if(_movements <= Board.board.Info.MovementsLimit)
                { 
                    FillAmount = Star2BarPos - (Star2BarPos - Star1BarPos) * ((float)(Board.board.Info.Star2Moves - _movements) / (Board.board.Info.Star2Moves - Board.board.Info.Star1Moves));
                }
                else
                {
                    FillAmount = 0f;
                    Halo.DOFade(0, 0.5f);
                }
            }

            if (MovementsLeft <= 0)
            {
                // In gmRelaxed, reaching exactly zero moves left keeps the last star; only going below
                // zero drops it. Every other mode drops it at zero.
                if(Main.main.Player.SaveData.GameMode != GameMode.gmRelaxed || MovementsLeft < 0)
                {
                    if (!DerrubouStar1)
                    {
                        DerrubouStar1 = true;
                        Star1Image.DOLocalJump(new Vector3(UnityEngine.Random.Range(-100, 100), -300, 0), 150, 1, 3).SetRelative().OnComplete(() =>
                        {
                            Star1Image.gameObject.SetActive(false);
                        });
                        Star1Image.transform.parent.GetComponent<CanvasGroup>().DOFade(0, 1.5f).SetDelay(1.5f);
                        Moves1Star.gameObject.SetActive(false);
                        MasterAudio.PlaySound("sfx_starlost");
                    }
                }
            }
        }
        

        // Past the star-1 threshold the formula can go negative, so the width is clamped at zero.
        if (FillAmount < 0)
            FillAmount = 0;

            // A new width tween starts only when none is running, the width differs and no extra
            // moves were bought. While BoughtExtraMoves is set, the bar keeps its current width.
            if (!Animating && FillBarRectTransform.sizeDelta.x != FillAmount + 166 && !Board.board.Statistics.BoughtExtraMoves)
        {
            Animating = true;
            // Only the width follows FillAmount; the height is set to 17.
            DOTween.To(() => FillBarRectTransform.sizeDelta, x => FillBarRectTransform.sizeDelta = x, new Vector2(FillAmount, 17), 0.5f).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                Animating = false;
            });
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        ShowHint();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        HideHint();
    }

    public void ShowHint()
    {
        // The hint fades in over 1 s while the bar dims to half, and HideHint reverses both.
        MovesHint.DOFade(1f, 1f);
        FillBarCanvasGroup.DOFade(0.5f, 1f);
    }

    public void HideHint()
    {
        MovesHint.DOFade(0, 1f);
        FillBarCanvasGroup.DOFade(1, 1f);
    }

}
