/*
 * Pans a camera across a board with two-finger swipes and keeps it inside a fixed rectangle. Start
 * subscribes the handlers to EasyTouch's static gesture events, and OnDestroy drops them. Each swipe
 * event then moves the camera one fixed step and pulls it back inside the bounds.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;

public class BoardCamera : MonoBehaviour
{
    public Camera selectedCamera;


    // Limitar las posiciones de la camara
    public int UpBound = -194;
        public int DownBound = 130;
        public int LeftBound = -60;
        public int RightBound = 120;

        // Limitar zoom de la camara
        public float ZoomMax = 2;
        public float ZoomMin = 1;

        void Start()
        {
            // Hacer Zoom in
            EasyTouch.On_PinchIn += ZoomIn;
            // Hacer Zoom out
            EasyTouch.On_PinchOut += ZoomOut;
            // Desplazar
            EasyTouch.On_Swipe2Fingers += Swipe;
        }

        void OnDestroy()
        {
            EasyTouch.On_PinchIn -= ZoomIn;
            EasyTouch.On_PinchOut -= ZoomOut;
            EasyTouch.On_Swipe2Fingers -= Swipe;
        }

        // Desplazar
        private void Swipe(Gesture gesture)
        {
            // Each event moves the camera 10 units against the swipe direction, whatever the swipe
            // speed, and keeps z at -10; a swipe vector of (3, 4) normalizes to (0.6, 0.8) and
            // moves the camera by (-6, -8).
            selectedCamera.transform.position = new Vector3(selectedCamera.transform.position.x - gesture.swipeVector.normalized.x * 10, selectedCamera.transform.position.y - gesture.swipeVector.normalized.y * 10, -10);
            // For example, y at -190 stepping by -8 reaches -198, which is below -194, so it is
            // set back to -194.
            if (selectedCamera.transform.position.y < UpBound)
            {
                selectedCamera.transform.position = new Vector3(selectedCamera.transform.position.x, UpBound, -10);
            }

            if (selectedCamera.transform.position.y > DownBound)
            {
                selectedCamera.transform.position = new Vector3(selectedCamera.transform.position.x, DownBound, -10);
            }

            if (selectedCamera.transform.position.x < LeftBound)
            {
                selectedCamera.transform.position = new Vector3(LeftBound, selectedCamera.transform.position.y, -10);
            }

            if (selectedCamera.transform.position.x > RightBound)
            {
                selectedCamera.transform.position = new Vector3(RightBound, selectedCamera.transform.position.y, -10);
            }
        }

        private void ZoomOut(Gesture gesture)
        {
        }

        private void ZoomIn(Gesture gesture)
        {
        }

        void Update()
        {
        }
    }
