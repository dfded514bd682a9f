/*
 * The start: plays the Unity player's part. It builds the game's first scene and runs the frame
 * loop, each scene the game loads being built as it loads it (Scenes), until the main menu is up:
 * "mainmenu" active, no load under way and its fade from black done. It then stops the loop and
 * returns; with the argument "quit" it first quits the game through the menu. What it prints is
 * the game's own log.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Main main = FirstScene.Build();
// A minute of frames at most.
for (int frame = 0; frame < 3600 && FrameLoop.Running; frame++)
{
    FrameLoop.Frame();
    if (SceneManager.GetActiveScene().name == "mainmenu" && !LoadingScreen.LoadingNow && !main.BlackFront.gameObject.activeSelf)
        break;
}
// "quit": the menu's Quit, then the quit dialog's Ok, a second apart, as a user would press them.
if (args.Length > 0 && args[0] == "quit")
{
    MainMenu.instance.transform.Find("btQuit").GetComponent<Button>().onClick.Invoke();
    FrameLoop.RunFor(1);
    main.formQuitGame.OkButton.onClick.Invoke();
}
FrameLoop.Stop();
return 0;
