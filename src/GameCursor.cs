/*
 * Draws a custom mouse cursor with a particle trail on the UI canvas. It is hidden after scene
 * changes and during loading, and shown again once the mouse moves sideways.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameCursor : MonoBehaviour
{
    public Image Image;

    Vector2 pos;

    // Start is called before the first frame update
    void Start()
    {
        // On the listed mobile platforms the whole object is deactivated, so Update never runs.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)
        {
            gameObject.SetActive(false);
        }
        Image.enabled = false;
    }
    public int LastScene = -1;
    // Update is called once per frame
    void Update()
    {
        // Any change of build index, or any frame while loading, hides the cursor and stops the
        // trail until the mouse moves again.
        if (SceneManager.GetActiveScene().buildIndex != LastScene || LoadingScreen.LoadingNow == true)
        {
            Image.enabled = false;
            GetComponentInChildren<ParticleSystem>().Stop();
            LastScene = SceneManager.GetActiveScene().buildIndex;
        }

        if (Input.GetAxis("Mouse X") != 0 && LoadingScreen.LoadingNow == false)
        {
            if (Image.enabled == false) //primero el cursor
            {
                GetComponentInChildren<ParticleSystem>().Play();
            }
            Image.enabled = true;
        }

        // Converts the mouse position into canvas-local space using the canvas camera, then back
        // into world space to place the cursor.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(Main.main.Canvas.transform as RectTransform, Input.mousePosition, Main.main.Canvas.worldCamera, out pos);

        transform.position = (Main.main.Canvas.transform.TransformPoint(pos)).Translate(0, 0, -100);
    }
}
