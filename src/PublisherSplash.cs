/*
 * Shows up to three splash images in turn behind a black fader while the next scene loads in the
 * background, then activates that scene. Start loads the images and begins the async load with
 * activation held back. Update waits until the screen has been clear for 4 seconds and fades to
 * black. It then either swaps in the next image or, while LoadingMain is false, lets the scene
 * activate. A key press shortens the wait.
 */
using System.Collections;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PublisherSplash : MonoBehaviour
{
	public Image Black;
	public Image SplashSprites;

	public Sprite	Splash1;
	string			Splash1File;
	public Sprite	Splash2;
	string			Splash2File;
	public Sprite	Splash3;
	string			Splash3File;

    public int SplashNow = 1;

    AsyncOperation async;

	public bool LoadingMain = true;

	bool Completed;

	float Delay;

	// Use this for initialization
    void Start()
    {
		if(Application.isEditor)
		{
			Splash1File = @"D:/Games/Unity/games/splash_pellara.jpg";
			Splash2File = "";
			Splash3File = "";
		}
		else
		{			
			Splash1File = Application.streamingAssetsPath + "/splash1.jpg";
			Splash2File = Application.streamingAssetsPath + "/splash2.jpg";
			Splash3File = Application.streamingAssetsPath + "/splash3.jpg";
		}

		StartCoroutine(LoadSplash(Splash1File, Splash1, sprite => Splash1 = sprite, true));
		StartCoroutine(LoadSplash(Splash2File, Splash2, sprite => Splash2 = sprite));
		StartCoroutine(LoadSplash(Splash3File, Splash3, sprite => Splash3 = sprite));
		
		Black.gameObject.SetActive(true);
		Black.DOFade(0f, .5f);
		
		// Update only moves on to the loaded scene while this is false.
		LoadingMain = false;
		StartCoroutine(LoadSplash());
	}

	IEnumerator LoadSplash(string splashFileName, Sprite spriteSplash, System.Action<Sprite> setSplash, bool updateSplashSprites = false)
	{
		// An empty path leaves the sprite as it was set in the inspector.
		if(splashFileName == "")
		{
			yield break;
		}

		// Paths with a scheme are fetched through WWW, and plain paths are read from disk. A
		// missing file leaves the sprite unchanged.
		if (splashFileName.Contains("://"))
		{
			var www = new WWW(splashFileName);
			yield return www;

			if (www.texture)
			{
				spriteSplash = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(.5f, .5f), 1);
			}
		}
		else
		{	
			var texture = new Texture2D(2, 2);					
			if (File.Exists(splashFileName))
			{
				texture.LoadImage(File.ReadAllBytes(splashFileName));
				spriteSplash = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f), 1);
			}
		}

		setSplash(spriteSplash);

		// Only the first image is pushed to the displayed Image here; ShowSplash2 and ShowSplash3
		// display the later ones.
		if(updateSplashSprites)
		{
			SplashSprites.sprite = spriteSplash;
		}
	}

	// Update is called once per frame
	void Update()
	{
		Delay += Time.deltaTime;

		// The sequence advances only when the fader is fully clear, so a fade in progress is never
		// cut short.
		if (Delay > 4f && !Completed && Mathf.Approximately(Black.color.a, 0))
		{
			Delay = 0f;

			SplashNow++;
			// Splash2 and Splash3 are shown only when a sprite is assigned; otherwise the sequence
			// falls through to the scene change.
			if (SplashNow == 2 && Splash2)
			{
				Black.DOFade(1f, .5f).OnComplete(ShowSplash2);
			}
			else if (SplashNow == 3 && Splash3)
			{
				Black.DOFade(1f, .5f).OnComplete(ShowSplash3);
			}
			else if(!LoadingMain)
			{
				Completed = true;
				Black.DOFade(1f, .5f).OnComplete(GoToMenu);
			}
			else
			{
				// While LoadingMain is set, this retries after half a second.
				Delay = 3.5f;
			}
		}

		// Once an image has been visible for over 1 second, any key sets Delay to 4 so the next
		// frame advances.
		if (Input.anyKeyDown && Mathf.Approximately(Black.color.a, 0) && Delay > 1f)
		{
			Delay = 4f;
		}
    }

	void ShowSplash3()
	{
		SplashSprites.sprite = Splash3;
		Black.DOFade(0f, .5f);
	}

	void ShowSplash2()
	{
		SplashSprites.sprite = Splash2;
		Black.DOFade(0f, .5f);
    }

	public void GoToMenu()
	{
		async.allowSceneActivation = true;
	}

	IEnumerator LoadSplash()
	{
		async = SceneManager.LoadSceneAsync("splash");
		// Keeps the loaded scene inactive until GoToMenu allows activation.
		async.allowSceneActivation = false;

		yield return async;
	}
}
