/*
 * Drives an orthographic camera over a background image from touch input: a two-finger pinch
 * changes orthographicSize between 2.5 and 5.1 and steers toward the pinch midpoint, and one
 * finger pans, by dragging in normal modes or by pressing near a screen edge in Flashlight mode.
 * After the fingers lift, both zoom and pan coast to a stop. Start adds a BoxCollider2D to the
 * background, sized to the camera's starting view, and every later move clamps the camera so its
 * view stays inside that box. Update runs ZoomFunction before MoveFunction while
 * GameplayManager.gameStarted is set; the two share the isZooming flag and the Wait coroutine,
 * which clears the gesture flags once every finger lifts. StartZoomingOut animates back to the
 * maximum size and then runs a callback.
 */
using System.Collections;
using UnityEngine;

public class CameraZoom : MonoBehaviour
{
    public GameObject background;
    private Camera linkedCamera;
    private int zoomMovementSpeed = 10;
    /// <summary>
    /// Orthographic half-height limits: smaller is closer in, and 5.1 counts as fully zoomed out
    /// everywhere below.
    /// </summary>
    private const float minCameraSize = 2.5f;
    private const float maxCameraSize = 5.1f;
    private float orthoZoomSpeed = 0.5f;
    private const float zoomFactor = 4f;
    private BoxCollider2D boxCollider;
    private bool isMousePressed, isMidPointCalculated;
    private Vector3 origin, difference;
    /// <summary>
    /// Screen pixels per centimetre, set in Start and used to measure swipe length in physical
    /// units.
    /// </summary>
    private float dpcm;
    private float swipeCm;
    private float dpi;
    private const float defaultDPI = 72.0f;
    private const float dpcmFactor = 2.54f;
    /// <summary>
    /// A drag must exceed this many centimetres before panning starts; at the 72 dpi fallback that
    /// is about 7 pixels (72 / 2.54 ≈ 28.35 px per cm).
    /// </summary>
    private const float minSwipeLength = 0.25f;
    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;
    private float maxSwipeLenghtInThisSwipe;
    private bool wasSwipe;
    private bool waitForAnotherImput;
    private float elapsedTime;
    private const float totalTime = 0.5f;
    private Vector2 prevDist = Vector2.zero;
    private Vector2 curDist = Vector2.zero;
    private Vector2 midPoint = Vector2.zero;
    private Vector2 touchDeltaPosition;
    private bool smoothEnd;
    private Vector2 realPosition;
    private Vector3 velocity = Vector3.zero;
    private bool smoothZoom;
    private float deltaMagnitudeDiff;

    void Start()
    {
        // The collider is added here and sized to the camera's initial view, so its bounds become
        // the area the camera may show.
        background = GameObject.Find("SceneHolder/BackgroundHolder/BackgroundImage");
        background.AddComponent<BoxCollider2D>();
        boxCollider = background.GetComponent<BoxCollider2D>();
        linkedCamera = GetComponent<Camera>();
        // Orthographic size is half the view height; for example, size 5 on a 1920x1080 screen
        // gives a 10 x 17.8 world-unit box.
        float screenCameraHeight = linkedCamera.orthographicSize * 2;
        float screenCameraWidth = screenCameraHeight * Screen.width / Screen.height;
        boxCollider.size = new Vector2(screenCameraWidth, screenCameraHeight);
        // Screen.dpi reports 0 when the device cannot tell, so 72 is used to avoid a division by
        // zero in dpcm.
        dpi = (Screen.dpi == 0) ? defaultDPI : Screen.dpi;
        dpcm = dpi / dpcmFactor;
        // Disabling the component stops Update, so tablets never zoom or pan.
        if (IsTablet())
        {
            this.enabled = false;
        }
        Input.multiTouchEnabled = true;
        isMousePressed = isMidPointCalculated = false;
    }

    /// <summary>
    /// Measures the physical diagonal in inches; for example, 1080x1920 at 400 dpi is 2.7 by 4.8
    /// inches, about 5.5 diagonal, so it is not a tablet. Unknown dpi returns false.
    /// </summary>
    public static bool IsTablet()
    {
        try
        {
            if (Screen.dpi == 0) return false;
            var width = Screen.width / Screen.dpi;
            var height = Screen.height / Screen.dpi;
            double screenDiagonal = Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));
            return screenDiagonal >= 6.0;
        }
        catch (UnityException)
        {
            return false;
        }
    }
    void Update()
    {
        // Zoom runs before move in each frame, so MoveFunction sees the isZooming flag set by a
        // pinch in the same frame.
        if (GameplayManager.gameStarted)
        {
            ZoomFunction();
            MoveFunction();

            if (Input.touchCount > 0)
            {
                // Lifting the first finger ends the gesture, so the next pinch computes a fresh
                // midpoint.
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    wasSwipe = isMidPointCalculated = false;
                }
            }
        }
    }
    void MoveFunction()
    {
        // Panning needs exactly one finger, no pinch in progress and a size below the maximum; at
        // the maximum the clamp range collapses and the camera stays centred.
        if (Input.touchCount == 1 && linkedCamera.orthographicSize < maxCameraSize && !GameplayManager.gameplayManager.isZooming && GlobalVariables.gameMode != (int)GlobalEnums.GameModes.Flashlight)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // realPosition is the pan target, restarted from the camera's current spot at each
                // new touch.
                realPosition = transform.position;
                firstPressPos = Input.GetTouch(0).position;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                secondPressPos = Input.GetTouch(0).position;
                currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
                // The total distance from the press point is converted to centimetres so the
                // threshold behaves the same across screen densities.
                swipeCm = currentSwipe.magnitude / dpcm;
                if (swipeCm > minSwipeLength)
                {
                    GameplayManager.gameplayManager.isMovingZoomedImage = true;
                    touchDeltaPosition = Input.GetTouch(0).deltaPosition;
                    // The target moves against the finger's per-frame delta, scaled by 2 x
                    // deltaTime, and the camera then closes 20% of the gap each frame.
                    realPosition -= new Vector2((touchDeltaPosition.x) * (Time.deltaTime * 2f), (touchDeltaPosition.y) * (Time.deltaTime * 2f));
                    linkedCamera.transform.position = Vector3.Lerp(linkedCamera.transform.position, new Vector3(realPosition.x, realPosition.y, linkedCamera.transform.position.z), 0.2f);
                    // Half-extents of the current view: size is the half-height and size x
                    // width/height is the half-width. Keeping the centre that far inside the
                    // collider bounds keeps the view on the image.
                    float screenCameraHeight = linkedCamera.orthographicSize;
                    float screenCameraWidth = screenCameraHeight * Screen.width / Screen.height;
                    Vector3 position = linkedCamera.transform.position;
                    Bounds imageSize = boxCollider.bounds;
                    linkedCamera.transform.position = new Vector3(Mathf.Clamp(position.x, imageSize.min.x + screenCameraWidth, imageSize.max.x - screenCameraWidth),
                   Mathf.Clamp(position.y, imageSize.min.y + screenCameraHeight, imageSize.max.y - screenCameraHeight), position.z);
                }
            }
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                smoothEnd = true;
            }
        }
        else if (Input.touchCount == 1 && linkedCamera.orthographicSize < maxCameraSize && !GameplayManager.gameplayManager.isZooming && GlobalVariables.gameMode == (int)GlobalEnums.GameModes.Flashlight)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                realPosition = transform.position;
                firstPressPos = Input.GetTouch(0).position;
            }
            // Flashlight mode scrolls while the finger is held still or moving, but only inside a
            // 40-pixel band along the screen edges.
            if (Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                secondPressPos = Input.GetTouch(0).position;
                if ((secondPressPos.x < 40f || secondPressPos.x > (Screen.width - 40f)
                    || (secondPressPos.y < 40f || secondPressPos.y > (Screen.height - 40f))))
                {
                    GameplayManager.gameplayManager.isMovingZoomedImage = true;
                    Vector3 mousePosition = Camera.main.ScreenToViewportPoint(secondPressPos);

                    // The offset from the viewport centre sets the direction and speed: a finger
                    // at the right edge (x ≈ 1) moves the camera about +0.06 units per frame.
                    transform.position += new Vector3((mousePosition.x - 0.5f) * 0.12f, (mousePosition.y - 0.5f) * 0.12f, 0f);
                    float screenCameraHeight = linkedCamera.orthographicSize;
                    float screenCameraWidth = screenCameraHeight * Screen.width / Screen.height;
                    Vector3 position = linkedCamera.transform.position;
                    Bounds imageSize = boxCollider.bounds;
                    linkedCamera.transform.position = new Vector3(Mathf.Clamp(position.x, imageSize.min.x + screenCameraWidth, imageSize.max.x - screenCameraWidth),
                     Mathf.Clamp(position.y, imageSize.min.y + screenCameraHeight, imageSize.max.y - screenCameraHeight), position.z);
                }
            }
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                smoothEnd = true;
            }
        }
        else
        {
            // Coasting after release: the last drag delta shrinks by 20% each frame and keeps
            // nudging the camera until its magnitude is 0.01 or less.
            if (smoothEnd)
            {
                touchDeltaPosition = Vector3.Lerp(touchDeltaPosition, Vector3.zero, 0.2f);
                linkedCamera.transform.Translate(-touchDeltaPosition.x * (Time.deltaTime * 1.5f), -touchDeltaPosition.y * (Time.deltaTime * 1.5f), 0);

                float screenCameraHeight = linkedCamera.orthographicSize;
                float screenCameraWidth = screenCameraHeight * Screen.width / Screen.height;
                Vector3 position = linkedCamera.transform.position;
                Bounds imageSize = boxCollider.bounds;
                linkedCamera.transform.position = new Vector3(Mathf.Clamp(position.x, imageSize.min.x + screenCameraWidth, imageSize.max.x - screenCameraWidth),
                 Mathf.Clamp(position.y, imageSize.min.y + screenCameraHeight, imageSize.max.y - screenCameraHeight), position.z);
                if (Vector3.Magnitude(touchDeltaPosition) >= -0.01f && Vector3.Magnitude(touchDeltaPosition) <= 0.01f)
                {
                    smoothEnd = false;
                }
            }
            // Started on every frame without one-finger input; each coroutine waits until no
            // finger is down before clearing the flags.
            StartCoroutine(Wait());
        }
    }

    void ZoomFunction()
    {
        // A pinch also sets isZooming, which blocks MoveFunction's panning branches until Wait
        // clears it.
        if (Input.touchCount == 2)
        {
            GameplayManager.gameplayManager.isZooming = true;
            Touch t1 = Input.GetTouch(0);
            Touch t2 = Input.GetTouch(1);

            // Touch.deltaPosition gives each finger's previous position, so the change in finger
            // spacing since the last frame can be measured.
            Vector2 t1Prev = t1.position - t1.deltaPosition;
            Vector2 t2Prev = t2.position - t2.deltaPosition;

            float prevMagnitude = (t1Prev - t2Prev).magnitude;
            float currentMagnitude = (t1.position - t2.position).magnitude;

            // A positive difference means the fingers moved together, which grows the size (zoom
            // out). Example: 300 px apart falling to 280 gives 20, so size += 20 x 0.5 x
            // deltaTime, about 0.16 at 60 fps.
            if (prevMagnitude != currentMagnitude)
            {
                deltaMagnitudeDiff = prevMagnitude - currentMagnitude;
            }
            else if (t1.phase != TouchPhase.Ended)
            {
                deltaMagnitudeDiff = 0;
            }

            // When the spacing is unchanged but the first finger is ending, the last difference is
            // kept so the coast below starts with momentum.
            linkedCamera.orthographicSize += deltaMagnitudeDiff * (orthoZoomSpeed * Time.deltaTime);
            linkedCamera.orthographicSize = Mathf.Clamp(linkedCamera.orthographicSize, minCameraSize, maxCameraSize);

            //  Don't displace image while zooming in until you reach zoom factor 0.5f
            if (linkedCamera.orthographicSize >= 2.6f)
            {
                // The midpoint is fixed once per pinch in world space, so the camera glides toward
                // one spot instead of following the moving fingers.
                if (!isMidPointCalculated)
                {
                    isMidPointCalculated = true;
                    midPoint = new Vector2(t1.position.x + (t2.position.x - t1.position.x) / 2, t1.position.y + (t2.position.y - t1.position.y) / 2);
                    midPoint = linkedCamera.ScreenToWorldPoint(midPoint);
                }
                // z is forced to -10 so the camera stays in front of the 2D scene while SmoothDamp
                // eases it toward the midpoint.
                linkedCamera.transform.position = Vector3.SmoothDamp(linkedCamera.transform.position, new Vector3(midPoint.x, midPoint.y, -10), ref velocity, zoomMovementSpeed * Time.deltaTime);
            }

            float screenCameraHeight = linkedCamera.orthographicSize;
            float screenCameraWidth = screenCameraHeight * Screen.width / Screen.height;
            Vector3 position = linkedCamera.transform.position;
            Bounds imageSize = boxCollider.bounds;
            linkedCamera.transform.position = new Vector3(Mathf.Clamp(position.x, imageSize.min.x + screenCameraWidth, imageSize.max.x - screenCameraWidth),
             Mathf.Clamp(position.y, imageSize.min.y + screenCameraHeight, imageSize.max.y - screenCameraHeight), position.z);

            // Flags the zoom coast, which runs in the else branch once fewer than two fingers
            // remain.
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                smoothZoom = true;
            }
        }
        else
        {
            if (smoothZoom)
            {
                // The zoom speed shrinks by 10% per frame and stops once it is within ±0.1.
                deltaMagnitudeDiff = Mathf.Lerp(deltaMagnitudeDiff, 0f, 0.1f);
                linkedCamera.orthographicSize += deltaMagnitudeDiff * (orthoZoomSpeed * Time.deltaTime);
                linkedCamera.orthographicSize = Mathf.Clamp(linkedCamera.orthographicSize, minCameraSize, maxCameraSize);

                float screenCameraHeight = linkedCamera.orthographicSize;
                float screenCameraWidth = screenCameraHeight * Screen.width / Screen.height;
                Vector3 position = linkedCamera.transform.position;
                Bounds imageSize = boxCollider.bounds;
                linkedCamera.transform.position = new Vector3(Mathf.Clamp(position.x, imageSize.min.x + screenCameraWidth, imageSize.max.x - screenCameraWidth),
                 Mathf.Clamp(position.y, imageSize.min.y + screenCameraHeight, imageSize.max.y - screenCameraHeight), position.z);

                if(deltaMagnitudeDiff>=-0.1f && deltaMagnitudeDiff <= 0.1f)
                {
                    smoothZoom = false;
                }
            }
            StartCoroutine(Wait());
        }
    }
    void PanZoomedCamera()
    {

    }
    /// <summary>
    /// Arrow keys step the size by 0.1 per frame while held, with the same clamping as a pinch.
    /// </summary>
    void CheckForMultiTouch()
    {
        if (Input.GetKey(KeyCode.UpArrow) && linkedCamera.orthographicSize <= maxCameraSize && linkedCamera.orthographicSize > minCameraSize)    //  zoom in
        {
            linkedCamera.orthographicSize -= 0.1f;
            if (linkedCamera.orthographicSize < minCameraSize)
            {
                linkedCamera.orthographicSize = minCameraSize;
            }
            float screenCameraHeight = linkedCamera.orthographicSize;
            float screenCameraWidth = screenCameraHeight * Screen.width / Screen.height;
            Vector3 position = linkedCamera.transform.position;
            Bounds imageSize = boxCollider.bounds;
            linkedCamera.transform.position = new Vector3(Mathf.Clamp(position.x, imageSize.min.x + screenCameraWidth, imageSize.max.x - screenCameraWidth),
             Mathf.Clamp(position.y, imageSize.min.y + screenCameraHeight, imageSize.max.y - screenCameraHeight), position.z);
        }
        else if (Input.GetKey(KeyCode.DownArrow) && linkedCamera.orthographicSize >= minCameraSize && linkedCamera.orthographicSize < maxCameraSize)   //  zoom out
        {
            linkedCamera.orthographicSize += 0.1f;
            if (linkedCamera.orthographicSize > maxCameraSize)
            {
                linkedCamera.orthographicSize = maxCameraSize;
            }
            float screenCameraHeight = linkedCamera.orthographicSize;
            float screenCameraWidth = screenCameraHeight * Screen.width / Screen.height;
            Vector3 position = linkedCamera.transform.position;
            Bounds imageSize = boxCollider.bounds;
            linkedCamera.transform.position = new Vector3(Mathf.Clamp(position.x, imageSize.min.x + screenCameraWidth, imageSize.max.x - screenCameraWidth),
             Mathf.Clamp(position.y, imageSize.min.y + screenCameraHeight, imageSize.max.y - screenCameraHeight), position.z);
        }
    }
    /// <summary>
    /// Runs once every touch has ended, resetting the shared gesture flags so the next touch starts
    /// clean.
    /// </summary>
    System.Collections.IEnumerator Wait()
    {
        while (Input.touchCount > 0)
        {
            yield return null;
        }
        GameplayManager.gameplayManager.isMovingZoomedImage = GameplayManager.gameplayManager.isZooming = isMidPointCalculated = false;
        // Any size other than exactly maxCameraSize counts as zoomed in.
        GameplayManager.gameplayManager.isZoomedIn = (linkedCamera.orthographicSize == maxCameraSize) ? false : true;
    }

    /// <summary>
    /// The callback runs after the 0.5-second zoom-out animation finishes.
    /// </summary>
    public void StartZoomingOut(System.Action callback)
    {
        StartCoroutine(ZoomOut(callback));
    }
    IEnumerator ZoomOut(System.Action callback)
    {
        while (elapsedTime < totalTime)
        {
            elapsedTime += Time.deltaTime;
            // Lerping from the current size each frame with t = elapsed / 0.5 eases in quickly and
            // reaches the maximum exactly when t reaches 1.
            var targetSize = Mathf.Lerp(linkedCamera.orthographicSize, maxCameraSize, elapsedTime / totalTime);
            if (linkedCamera.orthographicSize < maxCameraSize)
            {
                linkedCamera.orthographicSize = targetSize;
                float screenCameraHeight = linkedCamera.orthographicSize;
                float screenCameraWidth = screenCameraHeight * Screen.width / Screen.height;
                Vector3 position = linkedCamera.transform.position;
                Bounds imageSize = boxCollider.bounds;
                linkedCamera.transform.position = new Vector3(Mathf.Clamp(position.x, imageSize.min.x + screenCameraWidth, imageSize.max.x - screenCameraWidth),
                 Mathf.Clamp(position.y, imageSize.min.y + screenCameraHeight, imageSize.max.y - screenCameraHeight), position.z);
            }
            yield return null;
        }
        // elapsedTime is a field, so it is reset here to let a later zoom-out run its full half
        // second.
        elapsedTime = 0f;
        if (callback != null)
        {
            callback();
        }
    }
}
