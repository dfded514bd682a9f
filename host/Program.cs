/*
 * The start: plays the Unity player's part. It builds the game's first scene and runs the frame
 * loop, each scene the game loads being built as it loads it (Scenes), until the main menu is up:
 * "mainmenu" active, no load under way and its fade from black done. It then stops the loop and
 * returns. What it prints is the game's own log.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

Main main = FirstScene.Build();
// A minute of frames at most.
for (int frame = 0; frame < 3600 && FrameLoop.Running; frame++)
{
    FrameLoop.Frame();
    if (SceneManager.GetActiveScene().name == "mainmenu" && !LoadingScreen.LoadingNow && !main.BlackFront.gameObject.activeSelf)
        break;
}
FrameLoop.Stop();
return 0;
