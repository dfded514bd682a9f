/*
 * Stand-in for UnityEngine.Camera, Canvas, CanvasGroup and RectTransformUtility. The camera is a
 * plain orthographic one: a world point maps to the screen by its offset from the camera,
 * scaled so that orthographicSize world units fill half the screen height; nothing is drawn.
 * Canvas and CanvasGroup hold what the game sets. RectTransformUtility maps screen points into a
 * rect's plane through the canvas camera (or 1:1 when there is none).
 */
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private float orthographicSize = 5f;

        private float PixelsPerUnit
        {
            get { return Screen.height / (2f * orthographicSize); }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float ppu = PixelsPerUnit;
            return new Vector3((position.x - eye.x) * ppu + Screen.width / 2f,
                               (position.y - eye.y) * ppu + Screen.height / 2f,
                               position.z - eye.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float ppu = PixelsPerUnit;
            return new Vector3((position.x - Screen.width / 2f) / ppu + eye.x,
                               (position.y - Screen.height / 2f) / ppu + eye.y,
                               position.z + eye.z);
        }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] private Camera worldCameraValue;

        public Camera worldCamera
        {
            get { return worldCameraValue; }
            set { worldCameraValue = value; }
        }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float alphaValue = 1f;

        public float alpha
        {
            get { return alphaValue; }
            set { alphaValue = value; }
        }
    }

    public static class RectTransformUtility
    {
        // Without a camera (an overlay canvas) screen pixels are world units.
        private static Vector3 ToWorld(Vector2 screenPoint, Camera cam, float z)
        {
            if (cam == null)
                return new Vector3(screenPoint.x, screenPoint.y, z);
            Vector3 p = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            return new Vector3(p.x, p.y, z);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam,
                                                              out Vector3 worldPoint)
        {
            worldPoint = ToWorld(screenPoint, cam, rect.position.z);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam,
                                                              out Vector2 localPoint)
        {
            Vector3 world = ToWorld(screenPoint, cam, rect.position.z);
            Vector3 origin = rect.position;
            localPoint = new Vector2(world.x - origin.x, world.y - origin.y);
            return true;
        }
    }
}
