/*
 * Fades the logo in after half a second, fades it out starting at 4 seconds, and loads mainmenu
 * when that fade ends.
 */
using DG.Tweening;
using UnityEngine;

public class Splash : MonoBehaviour
{

	public SpriteRenderer Logo;

    void Start()
    {
		Logo.color = new Color(1, 1, 1, 0);
		Logo.DOColor(new Color(1, 1, 1, 1), 1).SetDelay(.5f);
		Logo.DOColor(new Color(1, 1, 1, 0), 1).SetDelay(4f).OnComplete(() => LoadingScreen.LoadLevel("mainmenu"));
		
	}
	
	// Update is called once per frame
	void Update()
    {
		
	}
}
