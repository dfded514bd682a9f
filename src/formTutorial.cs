using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pages of a help dialog: a menu that opens single pages or two-page sections (obstacles,
/// power-ups) with prior and next buttons. ActiveHelp records the page on show, and OkBack, Next
/// and Prior branch on it. Every enable starts again from the menu.
/// </summary>
public class formTutorial : MonoBehaviour
{
    [Header("Editor")]
    public UnityEngine.UI.Image Arrow;
    public CanvasGroup Menu;
    public CanvasGroup HowToPlay;
    public CanvasGroup Obstacles1;
    public CanvasGroup Obstacles2;
    public CanvasGroup Powerups1;
    public CanvasGroup Powerups2;
    public CanvasGroup BonusPowerUp;
    public UnityEngine.UI.Button btPrior;
    public UnityEngine.UI.Button btNext;

    [Header("Runtime")]
    public Tweener ArrowTweener;
    /// <summary>
    /// Page now on show; equal to Menu when the top-level menu is open.
    /// </summary>
    public CanvasGroup ActiveHelp;

    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }

    private void OnEnable()
    {
        // SetRelative moves the arrow by -30 from where it stands; with Yoyo and -1 loops it bobs
        // down and up without end.
        ArrowTweener = Arrow.transform.DOLocalMoveY(-30, 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetRelative();

        // Each enable shows only the menu and hides the paging buttons, whatever page was open
        // last.
        Menu.gameObject.SetActive(true);
        ActiveHelp = Menu;
        HowToPlay.gameObject.SetActive(false);
        Obstacles1.gameObject.SetActive(false);
        Obstacles2.gameObject.SetActive(false);
        Powerups1.gameObject.SetActive(false);
        Powerups2.gameObject.SetActive(false);
        BonusPowerUp.gameObject.SetActive(false);
        btNext.gameObject.SetActive(false);
        btPrior.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        // Without this, every enable would add another endless tween to the same arrow.
        ArrowTweener.Kill();
    }

    public void OkBack()
    {
        // On the menu the button closes the dialog; on any other page it goes back to the menu.
        if (ActiveHelp == Menu)
        {
            GetComponent<Dialog>().CloseDialog();
        }
        else
        {
            ActiveHelp.gameObject.SetActive(false);
            Menu.gameObject.SetActive(true);
            ActiveHelp = Menu;
            btPrior.gameObject.SetActive(false);
            btNext.gameObject.SetActive(false);
        }
    }

    public void ShowHowToPlay()
    {
        ActiveHelp = HowToPlay;
        HideMenuAndShow(ActiveHelp);
        btPrior.gameObject.SetActive(false);
        btNext.gameObject.SetActive(false);
    }

    public void ShowObstacles()
    {
        ActiveHelp = Obstacles1;
        HideMenuAndShow(ActiveHelp);
        // Two-page section: Prior is shown but disabled on the first page and Next is enabled.
        btPrior.gameObject.SetActive(true);
        btPrior.interactable = false;
        btNext.gameObject.SetActive(true);
        btNext.interactable = true;
    }

    public void ShowObstacle1()
    {
        ActiveHelp = Obstacles1;
        Obstacles2.gameObject.SetActive(false);
        Obstacles1.gameObject.SetActive(true);
        btPrior.gameObject.SetActive(true);
        btPrior.interactable = false;
        btNext.gameObject.SetActive(true);
        btNext.interactable = true;
    }

    public void ShowObstacle2()
    {
        ActiveHelp = Obstacles2;
        Obstacles1.gameObject.SetActive(false);
        Obstacles2.gameObject.SetActive(true);
        btPrior.gameObject.SetActive(true);
        btPrior.interactable = true;
        btNext.gameObject.SetActive(true);
        btNext.interactable = false;
    }

    public void ShowPowerUps1()
    {
        ActiveHelp = Powerups1;
        Powerups2.gameObject.SetActive(false);
        Powerups1.gameObject.SetActive(true);
        btPrior.gameObject.SetActive(true);
        btPrior.interactable = false;
        btNext.gameObject.SetActive(true);
        btNext.interactable = true;
    }

    public void ShowPowerUps2()
    {
        ActiveHelp = Powerups2;
        Powerups1.gameObject.SetActive(false);
        Powerups2.gameObject.SetActive(true);
        btPrior.gameObject.SetActive(true);
        btPrior.interactable = true;
        btNext.gameObject.SetActive(true);
        btNext.interactable = false;
    }

    public void ShowPowerUps()
    {
        // Opens at the first power-up page; ShowPowerUps1 and ShowPowerUps2 change pages within
        // the section.
        ActiveHelp = Powerups1;
        HideMenuAndShow(ActiveHelp);
        btPrior.gameObject.SetActive(true);
        btPrior.interactable = false;
        btNext.gameObject.SetActive(true);
        btNext.interactable = true;
    }

    public void ShowBonusPowerUps()
    {
        ActiveHelp = BonusPowerUp;
        HideMenuAndShow(ActiveHelp);
        btPrior.gameObject.SetActive(false);
        btNext.gameObject.SetActive(false);
    }

    private void HideMenuAndShow(CanvasGroup activeHelp)
    {
        // Clears the UI selection, which would otherwise stay on the menu button that is about to
        // be hidden.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);

        Menu.gameObject.SetActive(false);
        activeHelp.gameObject.SetActive(true);
    }

    public void Next()
    {
        // Two separate checks: after ShowObstacle2, ActiveHelp is Obstacles2, so the second check
        // can't also fire. On single pages or the menu nothing happens.
        if (ActiveHelp == Obstacles1)
        {
            ShowObstacle2();
        }
        if (ActiveHelp == Powerups1)
        {
            ShowPowerUps2();
        }
    }

    public void Prior()
    {
        // As in Next, the first branch changes ActiveHelp to a page the second check never
        // matches.
        if (ActiveHelp == Obstacles2)
        {
            ShowObstacle1();
        }
        if (ActiveHelp == Powerups2)
        {
            ShowPowerUps1();
        }
    }
}
