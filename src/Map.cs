/*
 * Drives the level map screen from the save data in Main.main.Player.SaveData. Start clamps the
 * level, restores the saved scroll position and runs CheckDialogs, which picks at most one event
 * per visit: first a goal completion, then the story conversation for the level that was just
 * unlocked, then the ending. FixedUpdate runs every physics tick. It counts down a delay before
 * tweening the map to the active level button, refreshes the level label, writes the scroll offset
 * back to the save and, in a demo build, raises the demo limit message. Play, MainMenu and the
 * dialog openers are button handlers.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Map : MonoBehaviour {
    [Header("Editor")]
    public TextMeshProUGUI labelLevel;
    public RectTransform Content;
    public Dialog formMenu;
    public Dialog formEnding;
    public formGoals formGoals;
    public formHelpMap formHelpMap;
    public RectTransform btPlay;
    public MapDialogs MapDialogs;
    public RectTransform btQuests;
    /// <summary>
    /// Set in Awake. The static GoalsReadyToShow reaches the quests button through it, so that
    /// method must not run before this screen has woken.
    /// </summary>
    public static Map instance;
    public RectTransform ScrollView;

    /// <summary>
    /// Seconds left before the map scrolls to the active level button. A positive value means the
    /// scroll is still pending; zero or below means it is done or disabled. Start overwrites the
    /// inspector value.
    /// </summary>
    public float NeedFocusButtonTickCount = 1.5f;
    /// <summary>
    /// Set once the demo message has been shown, so FixedUpdate raises it only once per visit to
    /// the screen.
    /// </summary>
    bool ShowedDemoMessage;

    void Awake() {
        Map.instance = this;
    }

    void Start() {

      // Levels above 120 are written back as 120, so the label and every check of Level below
      // never see a higher value; goals and conversations go by UnlockedLevel.
      if(Main.main.Player.SaveData.Level>120) Main.main.Player.SaveData.Level = 120;

      btQuests.gameObject.SetActive(Main.main.Player.SaveData.ReadyToShowGoals);
      // Restores the offset that FixedUpdate saves every tick, so the map reopens where the player
      // left it.
      Content.anchoredPosition = new Vector2(0, Main.main.Player.SaveData.MapOffSet);

      Main.main.SetBlockedUITickCount(1);
      // A fresh save at level 0 gets -1, which disables the focus scroll; any other level waits
      // 1.5 seconds before scrolling.
      NeedFocusButtonTickCount = Main.main.Player.SaveData.Level>=1?1.5f:-1;

      // Called directly so the label and the saved offset are current before the first physics
      // tick.
      FixedUpdate();

      // Any modal this opens pauses the focus countdown until it closes.
      CheckDialogs();

    }

    public void OnDisable(){
      // KillAll stops every DOTween tween in the game, not only this screen's, and does not
      // complete them, so no tween keeps driving Content or the dialog panels after this screen is
      // gone.
      DOTween.KillAll(false);
    }

    void FixedUpdate(){
      // The countdown only advances while no modal is open, so the scroll waits until
      // conversations and forms have closed.
      if (NeedFocusButtonTickCount > 0 && Dialogs.Modals.Count == 0) {
          NeedFocusButtonTickCount -= Time.fixedDeltaTime;
          // If no active level button exists when the timer runs out, the scroll is skipped for
          // good, because the counter is no longer positive.
          if (NeedFocusButtonTickCount <= 0 && MapLevel.ActiveMapLevelButton != null) {
            var _Y = MapLevel.ActiveMapLevelButton.GetComponent<RectTransform>().anchoredPosition.y;         
            // The target y is 2445 minus the button's y minus 50, clamped to 0..2445. A button at
            // y 600 gives 1795; a button at y 2600 gives 0. The tween lasts two seconds.
            Content.DOAnchorPos(new Vector2(Content.anchoredPosition.x, Mathf.Clamp((2445 - _Y) - 50, 0, 2445)), 2f).SetEase(Ease.InOutSine);
            // Zero ends the countdown, so this tween starts only once.
            NeedFocusButtonTickCount = 0;
          }
      }
      labelLevel.SetText(I2.Loc.LocalizationManager.GetTranslation("levelnumber"), Main.main.Player.SaveData.Level);

      // Saved on every tick, so a position reached mid-tween is what Start restores next time.
      Main.main.Player.SaveData.MapOffSet = Content.anchoredPosition.y;

      // Waits until BlockedUITickCount has dropped to -1 or below and no modal is open. Below
      // level 16, ShowDemoMessage returns false and leaves the flag clear, so the check repeats
      // every tick.
      if (Main.main.Config.Demo && Main.main.BlockedUITickCount <= -1 && !ShowedDemoMessage && Dialogs.Modals.Count == 0) {
        ShowDemoMessage();
      }
    }

    /// <summary>
    /// Past level 15, shows the demo form with a callback that opens a web page, and hides the play
    /// button so no further level can start. Returns whether the limit was hit.
    /// </summary>
    bool ShowDemoMessage() {
      if (Main.main.Player.SaveData.Level > 15) {
          formHelpMap.Show(2, "demo", null, null, () => {
              Application.OpenURL("http://www.studio.example/");
          });
          ShowedDemoMessage = true;
          btPlay.gameObject.SetActive(false);
          return true;
      }
      return false;
    }

    public void Play() {

      // In a demo build past level 15, the message replaces loading the level.
      if(Main.main.Config.Demo) if (ShowDemoMessage()) return;
      // Saving before the scene load keeps the map offset and dialog flags that this screen has
      // written.
      Main.main.Save();
      LoadingScreen.LoadLevel("level");
    }
    public void Menu() {
      Dialogs.ShowDialog(formMenu, 0, ShowDialogEffect.Fade);
    }
    /// <summary>
    /// Saves before leaving, like Play.
    /// </summary>
    public void MainMenu() {
      Main.main.Save();
      LoadingScreen.LoadLevel("mainmenu");
    }

    public void Options() {
      Dialogs.ShowDialog(Main.main.formOptions, 0, ShowDialogEffect.Fade);
    }
    public void QuitGame() {
      Dialogs.ShowDialog(Main.main.formQuitGame, 0, ShowDialogEffect.Fade);
    }


    /// <summary>
    /// Builds the seen-conversation key as "dialog" plus the level, plus the part number when it
    /// isn't 1; for example, level 46 part 2 gives "dialog462". Returns true only when that key is
    /// absent and UnlockedLevel equals the level exactly, so a conversation can appear only while
    /// its level is the newest one unlocked.
    /// </summary>
    bool NeedShowDialog(int _Level, int Parte = 1) {
      return !Main.main.Player.SaveData.PlayerDialog.Dialogs.Contains("dialog" + _Level.ToString() + (Parte == 1 ? "" : Parte.ToString())) && Main.main.Player.SaveData.UnlockedLevel == _Level;
    }

    /// <summary>
    /// True when the unlocked level has reached the threshold and its number isn't yet in
    /// GoalsCompleted. It then shows the completion form, records the number so it never repeats,
    /// and hides the quests button. With UnlockedLevel 25 and nothing recorded, 11 fires first, and
    /// 21 waits for a later CheckDialogs call.
    /// </summary>
    public bool NeedShowGoalCompleted(int _Level) {
      if (Main.main.Player.SaveData.UnlockedLevel >= _Level && !Main.main.Player.SaveData.GoalsCompleted.Contains(_Level.ToString())) {
        formGoals.ShowCompleted();
        Main.main.Player.SaveData.GoalsCompleted.Add(_Level.ToString());
        btQuests.gameObject.SetActive(false);
        return true;

      }
      return false;
    }


    /// <summary>
    /// Goal completions are checked first and each one ends the call, so a conversation never
    /// starts on the same visit as a completion form. After that, the else-if chain starts at most
    /// one conversation.
    /// </summary>
    public void CheckDialogs() {

      if(NeedShowGoalCompleted(11)) return;
      if(NeedShowGoalCompleted(21)) return;
      if(NeedShowGoalCompleted(31)) return;
      if(NeedShowGoalCompleted(41)) return;
      if(NeedShowGoalCompleted(51)) return;
      if(NeedShowGoalCompleted(61)) return;
      if(NeedShowGoalCompleted(71)) return;
      if(NeedShowGoalCompleted(81)) return;
      if(NeedShowGoalCompleted(91)) return;
      if(NeedShowGoalCompleted(101)) return;
      if(NeedShowGoalCompleted(111)) return;
      if(NeedShowGoalCompleted(121)) return;

      // Each branch passes MapDialogs its lines in order. Every line has a character number, and
      // some also carry an amulet name.
      if (NeedShowDialog(1)) {
        MapDialogs.Show(1, 1, new [] {
          new MapDialogInfo("dialog2", 1),
          new MapDialogInfo("dialog3", 2),
          new MapDialogInfo("dialog4", 1),
          new MapDialogInfo("dialog5", 2),
          new MapDialogInfo("dialog6", 1),
          new MapDialogInfo("dialog7", 2),
          new MapDialogInfo("dialog8", 2)
        });
      }
      else if (NeedShowDialog(3)) {
        MapDialogs.Show(1, 3, new [] {
          new MapDialogInfo("dialog9", 1),
          new MapDialogInfo("dialog10", 2),
          new MapDialogInfo("dialog11", 1),
          new MapDialogInfo("dialog12", 2),
          new MapDialogInfo("dialog13", 2)
        },()=>{
          // Conversations with this callback turn the quests button on permanently and then open
          // the goals form.
          GoalsReadyToShow();
          formGoals.Show(true);
        });
      }
      else if (NeedShowDialog(7)) {
        MapDialogs.Show(1, 7, new [] {
          new MapDialogInfo("dialog14", 2),
          new MapDialogInfo("dialog15", 1),
          new MapDialogInfo("dialog16", 2),
          new MapDialogInfo("dialog17", 1),
          new MapDialogInfo("dialog18", 2),
          new MapDialogInfo("dialog19", 2)
        });
      }
      else if (NeedShowDialog(11)) {
        MapDialogs.Show(1, 11, new [] {
          new MapDialogInfo("dialog20", 2, "talisman_01"),
          new MapDialogInfo("dialog21", 2),
          new MapDialogInfo("dialog22", 1),
        });
      }
      else if (NeedShowDialog(12)) {
        MapDialogs.Show(2, 12, new [] {
          new MapDialogInfo("dialog23", 3),
          new MapDialogInfo("dialog24", 1),
          new MapDialogInfo("dialog25", 3),
          new MapDialogInfo("dialog26", 1),
          new MapDialogInfo("dialog27", 3),
          new MapDialogInfo("dialog28", 1),
          new MapDialogInfo("dialog29", 3),
          new MapDialogInfo("dialog30", 1),
          new MapDialogInfo("dialog31", 3),
          new MapDialogInfo("dialog32", 1),
          new MapDialogInfo("dialog33", 3),
          new MapDialogInfo("dialog34", 1),
          new MapDialogInfo("dialog35", 3),
        },()=>{
          GoalsReadyToShow();
          formGoals.Show(true);
        });
      }
      else if (NeedShowDialog(21)) {
        MapDialogs.Show(2, 21, new [] {
          new MapDialogInfo("dialog36", 3),
          new MapDialogInfo("dialog37", 1),
          new MapDialogInfo("dialog38", 3),
          new MapDialogInfo("dialog39", 1),
          new MapDialogInfo("dialog40", 3, "talisman_02")
        });
      }
      else if (NeedShowDialog(22)) {
        MapDialogs.Show(3, 22, new [] {
          new MapDialogInfo("dialog41", 1),
          new MapDialogInfo("dialog42", 4),
          new MapDialogInfo("dialog43", 1),
          new MapDialogInfo("dialog44", 4),
          new MapDialogInfo("dialog45", 1),
          new MapDialogInfo("dialog46", 4),
          new MapDialogInfo("dialog47", 1),
          new MapDialogInfo("dialog48", 4),
          new MapDialogInfo("dialog49", 1),
          new MapDialogInfo("dialog50", 4)
        },()=>{
          GoalsReadyToShow();
          formGoals.Show(true);
        });
      }
      else if (NeedShowDialog(31)) {
        MapDialogs.Show(3, 31, new [] {
          new MapDialogInfo("dialog51", 4),
          new MapDialogInfo("dialog52", 1),
          new MapDialogInfo("dialog53", 4, "talisman_03"),
          new MapDialogInfo("dialog54", 1),
        });
      }
      else if (NeedShowDialog(32)) {
        MapDialogs.Show(4, 32, new [] {
          new MapDialogInfo("dialog55", 1),
          new MapDialogInfo("dialog56", 5),
          new MapDialogInfo("dialog57", 1),
          new MapDialogInfo("dialog58", 5),
          new MapDialogInfo("dialog59", 1),
          new MapDialogInfo("dialog60", 5),
          new MapDialogInfo("dialog61", 1),
          new MapDialogInfo("dialog62", 5),
          new MapDialogInfo("dialog63", 1),
          new MapDialogInfo("dialog64", 5),
          new MapDialogInfo("dialog65", 1),
          new MapDialogInfo("dialog66", 5)
        },()=>{
          GoalsReadyToShow();
          formGoals.Show(true);
        });
      }
      else if (NeedShowDialog(41)) {
        MapDialogs.Show(4, 41, new [] {
          new MapDialogInfo("dialog67", 5, "talisman_04"),
          new MapDialogInfo("dialog68", 5),
          new MapDialogInfo("dialog69", 1),
        });
      }
      else if (NeedShowDialog(42)) {
        MapDialogs.Show(5, 42, new [] {
          new MapDialogInfo("dialog70", 1),
          new MapDialogInfo("dialog71", 6),
          new MapDialogInfo("dialog72", 1),
          new MapDialogInfo("dialog73", 6),
          new MapDialogInfo("dialog74", 1),
          new MapDialogInfo("dialog75", 6),
          new MapDialogInfo("dialog76", 6),
          new MapDialogInfo("dialog77", 1),
        },()=>{
          GoalsReadyToShow();
          formGoals.Show(true);
        });
      }
      else if (NeedShowDialog(46, 1)) {
        // Level 46 has two parts, and part 1 is checked first. When part 1's conversation ends,
        // the intro2 scene loads directly through SceneManager rather than through LoadingScreen.
        MapDialogs.Show(5, 46, new [] {
          new MapDialogInfo("dialog78", 6),
          new MapDialogInfo("dialog79", 1),
        },()=>{
          SceneManager.LoadScene("intro2");

        });
      }
      else if (NeedShowDialog(46, 2)) {
        // 462 is the same number that NeedShowDialog(46, 2) builds into its key.
        MapDialogs.Show(5, 462, new [] {
          new MapDialogInfo("dialog82", 1),
          new MapDialogInfo("dialog83", 6),
        });
      }
      else if (NeedShowDialog(51)) {
        MapDialogs.Show(5, 51, new [] {
          new MapDialogInfo("dialog84", 6),
          new MapDialogInfo("dialog85", 1),
          new MapDialogInfo("dialog86", 6, "talisman_05"),
          new MapDialogInfo("dialog87", 1),
        });
      }
      else if (NeedShowDialog(52)) {
        MapDialogs.Show(6, 52, new [] {
          new MapDialogInfo("dialog88", 1),
          new MapDialogInfo("dialog89", 7),
          new MapDialogInfo("dialog90", 1),
          new MapDialogInfo("dialog91", 7),
          new MapDialogInfo("dialog92", 1),
          new MapDialogInfo("dialog93", 7),
          new MapDialogInfo("dialog94", 1),
          new MapDialogInfo("dialog95", 7),
          new MapDialogInfo("dialog96", 1),
        },()=>{
          GoalsReadyToShow();
          formGoals.Show(true);
        });
      }
      else if (NeedShowDialog(61)) {
        MapDialogs.Show(6, 61, new [] {
          new MapDialogInfo("dialog97", 7),
          new MapDialogInfo("dialog98", 1),
          new MapDialogInfo("dialog99", 7, "talisman_06"),
        });
      }
      else if (NeedShowDialog(62)) {
        MapDialogs.Show(7, 62, new [] {
          new MapDialogInfo("dialog100", 1),
          new MapDialogInfo("dialog101", 8),
          new MapDialogInfo("dialog102", 1),
          new MapDialogInfo("dialog103", 8),
          new MapDialogInfo("dialog104", 1),
          new MapDialogInfo("dialog105", 8),
          new MapDialogInfo("dialog106", 1),
        },()=>{
          GoalsReadyToShow();
          formGoals.Show(true);
        });
      }
      else if (NeedShowDialog(71)) {
        MapDialogs.Show(7, 71, new [] {
          new MapDialogInfo("dialog107", 8),
          new MapDialogInfo("dialog108", 1),
          new MapDialogInfo("dialog109", 8, "talisman_07"),
          new MapDialogInfo("dialog110", 1),
          new MapDialogInfo("dialog111", 8),
        });
      }
      else if (NeedShowDialog(72)) {
        MapDialogs.Show(8, 72, new [] {
          new MapDialogInfo("dialog112", 9),
          new MapDialogInfo("dialog113", 1),
          new MapDialogInfo("dialog114", 9),
          new MapDialogInfo("dialog115", 1),
          new MapDialogInfo("dialog116", 9),
          new MapDialogInfo("dialog117", 1)
        },()=>{
          GoalsReadyToShow();
          formGoals.Show(true);
        });
      }
      else if (NeedShowDialog(81)) {
        MapDialogs.Show(8, 81, new [] {
          new MapDialogInfo("dialog118", 1),
          new MapDialogInfo("dialog119", 9, "talisman_08"),
          new MapDialogInfo("dialog120", 1)
        });
      }
      else if (NeedShowDialog(82)) {
        MapDialogs.Show(9, 82, new [] {
          new MapDialogInfo("dialog121", 10),
          new MapDialogInfo("dialog122", 1),
          new MapDialogInfo("dialog123", 10),
          new MapDialogInfo("dialog124", 1),
          new MapDialogInfo("dialog125", 10),
          new MapDialogInfo("dialog126", 1),
          new MapDialogInfo("dialog127", 10),
          new MapDialogInfo("dialog128", 10),
          new MapDialogInfo("dialog129", 1),
          new MapDialogInfo("dialog130", 10),
          new MapDialogInfo("dialog131", 10),
          new MapDialogInfo("dialog132", 1),
          new MapDialogInfo("dialog133", 10),
          new MapDialogInfo("dialog134", 1),
        },()=>{
          GoalsReadyToShow();
          formGoals.Show(true);
        });
      }
      else if (NeedShowDialog(91)) {
        MapDialogs.Show(9, 91, new [] {
          new MapDialogInfo("dialog135", 10, "talisman_09"),
          new MapDialogInfo("dialog136", 10),
          new MapDialogInfo("dialog137", 1)
        });
      }
      else if (NeedShowDialog(92)) {
        MapDialogs.Show(10, 92, new [] {
          new MapDialogInfo("dialog138", 1),
          new MapDialogInfo("dialog139", 11),
          new MapDialogInfo("dialog140", 1),
          new MapDialogInfo("dialog141", 11),
          new MapDialogInfo("dialog142", 1),
          new MapDialogInfo("dialog143", 11),
          new MapDialogInfo("dialog144", 1),
          new MapDialogInfo("dialog145", 11),
          new MapDialogInfo("dialog146", 1),
          new MapDialogInfo("dialog147", 11),
          new MapDialogInfo("dialog148", 1)
        },()=>{
          GoalsReadyToShow();
          formGoals.Show(true);
        });
      }
      else if (NeedShowDialog(101)) {
        MapDialogs.Show(10, 101, new [] {
          new MapDialogInfo("dialog149", 11),
          new MapDialogInfo("dialog150", 1),
          new MapDialogInfo("dialog151", 11, "talisman_10")
        });
      }
      else if (NeedShowDialog(102)) {
        MapDialogs.Show(11, 102, new [] {
          new MapDialogInfo("dialog152", 12),
          new MapDialogInfo("dialog153", 1),
          new MapDialogInfo("dialog154", 12),
          new MapDialogInfo("dialog155", 1),
          new MapDialogInfo("dialog156", 12),
          new MapDialogInfo("dialog157", 1),
          new MapDialogInfo("dialog158", 12)
        },()=>{
          GoalsReadyToShow();
          formGoals.Show(true);
        });
      }
      else if (NeedShowDialog(111)) {
        MapDialogs.Show(11, 111, new [] {
          new MapDialogInfo("dialog159", 12),
          new MapDialogInfo("dialog160", 1),
          new MapDialogInfo("dialog161", 12),
          new MapDialogInfo("dialog162", 1),
          new MapDialogInfo("dialog163", 1),
          new MapDialogInfo("dialog164", 12, "talisman_11")
        });
      }
       else if (NeedShowDialog(112)) {
        MapDialogs.Show(12, 112, new [] {
          new MapDialogInfo("dialog165", 13),
          new MapDialogInfo("dialog166", 1),
          new MapDialogInfo("dialog167", 13),
          new MapDialogInfo("dialog168", 1),
          new MapDialogInfo("dialog169", 13),
          new MapDialogInfo("dialog170", 1),
          new MapDialogInfo("dialog171", 13),
          new MapDialogInfo("dialog172", 1)
        },()=>{
          GoalsReadyToShow();
          formGoals.Show(true);
        });
      }
      else if (NeedShowDialog(121)) {
        // Passing CheckDialogs as the callback reruns the whole chain when this last conversation
        // ends, so the ending branch below can follow without leaving the map once the level-121
        // branch no longer matches.
        MapDialogs.Show(13, 121, new [] {
          new MapDialogInfo("dialog173", 13),
          new MapDialogInfo("dialog174", 13),
          new MapDialogInfo("dialog175", 1),
          new MapDialogInfo("dialog176", 13),
          new MapDialogInfo("dialog177", 1),
          new MapDialogInfo("dialog178", 13)
        },CheckDialogs);
      }
      else if (Main.main.Player.SaveData.UnlockedLevel == 121 && !Main.main.Player.SaveData.Ending) {
        Main.main.Player.SaveData.Ending = true;

        Dialogs.ShowDialog(formEnding, 0, ShowDialogEffect.Fade, null, ()=>{
          LoadingScreen.LoadLevel("credits");
        });

      }

    }

    /// <summary>
    /// Static, so it reaches the button through instance. The flag is saved at once so that Start
    /// turns the button back on in later visits.
    /// </summary>
    static void GoalsReadyToShow() {
      instance.btQuests.gameObject.SetActive(true);
      Main.main.Player.SaveData.ReadyToShowGoals = true;
      Main.main.Save();
    }


    /// <summary>
    /// Opened from the quests button with false, unlike the true passed after goal conversations.
    /// </summary>
    public void Goals() {
      formGoals.Show(false);

    }

}
