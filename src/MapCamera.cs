/*
 * Drives an orthographic map camera from touch input and scripted requests. TouchManager delivers
 * drags, pinches and touch ends to the ITouchEvent handlers. These pan the camera, zoom it, let it
 * glide with decaying momentum after release, or scroll it near the screen edges while dragging is
 * locked. Move animates position and size in coroutines, with an optional touch lock. Every
 * position passes through RivisionPos, which refreshes the static half-extents in cameraSize and
 * clamps the view inside the map bounds that InitDefaultValue converts from pixels to world units.
 */
using System;
using System.Collections;
using UnityEngine;

public class MapCamera : MonoBehaviour, ITouchEvent
{
    /// <summary>
    /// Awake replaces this with half the screen height in world units. The ratio orthographicSize /
    /// cameraDefaultSize then scales screen pixels to world units at the current zoom.
    /// </summary>
    private float cameraDefaultSize = 5f;

    private float PixelPerUnit = 100f;

    [SerializeField]
    private float DragSpeed = 2f;

    [SerializeField]
    private float AutoDragSpeed = 0.025f;

    /// <summary>
    /// Share of each drag step kept as glide momentum, so a 1-unit drag step leaves a 0.2-unit
    /// glide.
    /// </summary>
    [SerializeField]
    private float AutoDragRatio = 0.2f;

    [SerializeField]
    private float ZoomSpeed = 0.33f;

    [SerializeField]
    private float m_fCameraMinSize = 2.5f;

    [SerializeField]
    private float m_fCameraMaxSize = 6f;

    private Vector3 autoDragPos;

    public static Vector2 mapCenterPos = Vector2.zero;

    //-- Maincamera info
    [Header("[MapCamera]")]
    [SerializeField]
    private Camera baseCamera;

    private Coroutine coAutoDrag;

    private Coroutine coMove;

    private Coroutine coZoom;

    /// <summary>
    /// Move sets this so that the next touch to begin does not cancel the move or zoom it just
    /// started; the first touch that lands outside UI clears it.
    /// </summary>
    private bool bStartMoveAndZoom;

    public Vector2 MapSizeW;

    public Vector2 MapSizeH;

    private Vector2 m_mapCameraPointW;

    private Vector2 m_vecMapCameraPointH;

    private Vector2 m_vecMapCameraSize;

    private Vector2 m_MoveAnimalSizeW = Vector2.zero;

    private Vector2 m_MoveAnimalSizeH = Vector2.zero;


    /// <summary>
    /// These locks are static, so they are shared by every MapCamera. While either is set, Move and
    /// OnTouchBegan return early; Move with blockTouch sets both until its callback runs.
    /// </summary>
    private static bool isLock = false;

    private static bool isDragLock = false;

    private static int EdgeRange { get { return 80; } }

    public static bool IsLock { get { return MapCamera.isLock; } set { MapCamera.isLock = value; } }

    public static bool IsDragLock { get { return MapCamera.isDragLock; } set { MapCamera.isDragLock = value; } }

    /// <summary>
    /// Half-width and half-height of the view in world units. OnEnable and every RivisionPos call
    /// refresh it, and CameraAreaW, CameraAreaH and the edge test in _Move read it.
    /// </summary>
    public static Vector2 cameraSize { get; set; }
    public static Vector2 cameraPosition { get; set; }


    public Camera BaseCamera { get { return baseCamera; } }
    public float ScreenWidth { get { return Screen.width; } }
    public float ScreenHeight { get { return Screen.height; } }

    public float CameraMinSize { get { return m_fCameraMinSize; } set { m_fCameraMinSize = value; } }
    public float CameraMaxSize { get { return m_fCameraMaxSize; } set { m_fCameraMaxSize = value; } }

    public Vector2 CameraAreaW
    {
        get { return new Vector2(transform.position.x - cameraSize.x, transform.position.x + cameraSize.x); }
    }
    public Vector2 CameraAreaH
    {
        get { return new Vector2(transform.position.y - cameraSize.y, transform.position.y + cameraSize.y); }
    }

    /// <summary>
    /// Computed as |(size - min) / ((max - min) * 1.1765) - 1|. It is 1 at CameraMinSize and about
    /// 0.15 at CameraMaxSize. With limits of 2.5 and 6, a size of 4.25 gives about 0.575.
    /// </summary>
    public float m_fZoomDistance { get; set; } /// 0~1

    private void OnEnable()
    {
        // Since cameraDefaultSize is half the screen height in world units, cameraSize.y equals
        // orthographicSize and cameraSize.x is that times the aspect; 1920x1080 at size 5.4 gives
        // (9.6, 5.4).
        float viewportSize = BaseCamera.orthographicSize / cameraDefaultSize;
        cameraSize = new Vector2(ScreenWidth * viewportSize * 0.5f, ScreenHeight * viewportSize * 0.5f) / PixelPerUnit;

        InitDefaultValue();

        TouchManager.AddListenerTouchEvent(this);
    }

    private void OnDisable()
    {
        TouchManager.RemoveListenerTouchEvent(this);
    }

    private void Awake()
    {
        baseCamera = GetComponent<Camera>();
        cameraDefaultSize = ScreenHeight * 0.5f / PixelPerUnit;

        // The camera starts fully zoomed out, yet the zoom distance below comes from the clamped
        // default size, not from this size.
        BaseCamera.orthographicSize = CameraMaxSize;

        float tempSize = Mathf.Clamp(cameraDefaultSize, CameraMinSize, CameraMaxSize);
        
        m_fZoomDistance = System.Math.Abs((tempSize - CameraMinSize) / ((CameraMaxSize - CameraMinSize) * 1.1765f) - 1);
    }

    private IEnumerator _Move(Vector3 movePos, float duration = 1f, Action callback = null)
    {
        float amount = 0f;

        // Each frame lerps from the current position, not the start, by the accumulated fraction.
        // This eases the motion out and lands on the clamped target once amount reaches 1.
        while (amount < 1f)
        {
            amount += Time.deltaTime / duration;
            Vector2 newPos = RivisionPos(Vector2.Lerp(BaseCamera.transform.position, movePos, amount));
            BaseCamera.transform.position = newPos;

            yield return null;

            // Checked after the yield. The move ends early once the clamped position touches a
            // map edge on both axes, and the callback then fires immediately.
            if ((m_mapCameraPointW.x + cameraSize.x >= newPos.x || newPos.x >= m_mapCameraPointW.y - cameraSize.x) &&
                (m_vecMapCameraPointH.x + cameraSize.y >= newPos.y || newPos.y >= m_vecMapCameraPointH.y - cameraSize.y))
                break;
        }

        if (callback != null)
            callback();
    }

    private IEnumerator _Zoom(float zoomSize, float duration, Action callback = null)
    {
        float amount = 0f;

        // Zoom 0 maps to CameraMinSize and 1 to CameraMaxSize; with limits of 2.5 and 6, a zoom of
        // 0.5 targets size 4.25.
        var fZoomSize = zoomSize;
        if (fZoomSize > 1f)
            fZoomSize = 1f;
        else if (fZoomSize < 0f)
            fZoomSize = 0f;

        float startZoom = BaseCamera.orthographicSize;
        float endZoom = Mathf.Lerp(CameraMinSize, CameraMaxSize, fZoomSize);

        while (amount < 1f)
        {
            amount += Time.deltaTime / duration;
            BaseCamera.orthographicSize = Mathf.Lerp(startZoom, endZoom, amount);
            // The position is re-clamped every frame, because a growing size widens cameraSize and
            // can push the view past the map edge.
            BaseCamera.transform.position = RivisionPos(BaseCamera.transform.position);
            var tempSize = Mathf.Clamp(BaseCamera.orthographicSize, CameraMinSize, CameraMaxSize);
            m_fZoomDistance = System.Math.Abs((tempSize - CameraMinSize) / ((CameraMaxSize - CameraMinSize) * 1.1765f) - 1);

            SoundManager.ZoomEffectAmvienceVolume();
            SingletoneObject<UIManager>.Instance.ResizeMapUI();
            yield return null;
        }

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Inverse of the lerp in _Zoom, with sizes outside the range clamped; 4.25 between 2.5 and 6
    /// gives 0.5.
    /// </summary>
    public float GetCameraSizeRatio(float fSize)
    {
        var ratio = 0f;

        if (fSize > CameraMaxSize)
            ratio = 1f;
        else if (fSize < CameraMinSize)
            ratio = 0f;
        else
            ratio = (fSize - CameraMinSize) / (CameraMaxSize - CameraMinSize);
        return ratio;
    }


    public void Move(Vector3? movePos = null, float? zoomSize = null, float duration = 0.5f, bool blockTouch = false, Action callback = null)
    {
        if (isLock || IsDragLock)
            return;

        // Cancels any running move or zoom so that the new request replaces it.
        if (coMove != null)
        {
            StopCoroutine(coMove);
            coMove = null;
        }
        if (coZoom != null)
        {
            StopCoroutine(coZoom);
            coZoom = null;
        }

        // The unlock delegate is appended after the caller's callback, so the locks hold and touch
        // stays off until that chain runs.
        if (blockTouch)
        {
            isLock = true;
            IsDragLock = true;
            TouchManager.DisableTouchEvent();
            callback += delegate
            {
                isLock = false;
                IsDragLock = false;
                TouchManager.EnableTouchEvent();
            };
        }

        // The callback goes to exactly one coroutine: the move when a position is given, otherwise
        // the zoom.
        var needZoomCallback = false;
        if (movePos != null)
        {
            coMove = StartCoroutine(_Move(movePos.Value, duration, callback));
            needZoomCallback = true;
        }
        if (zoomSize != null)
        {
            coZoom = StartCoroutine(_Zoom(zoomSize.Value, duration, needZoomCallback ? null : callback));
        }

        bStartMoveAndZoom = true;
    }

    public void ForceMove(UnityEngine.Vector2 vPos)
    {
        MapTile tile = SingletoneObject<MapManager>.Instance.GetTile(vPos);
        ForceMove(tile);
    }

    public void ForceMove(int nPosX, int nPosY)
    {
        var tile = SingletoneObject<MapManager>.Instance.GetTile(nPosX, nPosY);
        ForceMove(tile);
    }

    public void ForceMove(MapTile tile)
    {
        if (null == tile)
            return;

        // Snaps without animation to 0.41 units above the tile, clamped to the map bounds.
        transform.position = RivisionPos(new Vector3(tile.transform.position.x, tile.transform.position.y + 0.41f, transform.position.z));
    }

    public void ForceMove(MapObject mapObject)
    {
        if (null == mapObject)
            return;

        var gridSize = 0.82f;
        // Raises the target by (SizeX + SizeY) * 0.41, so a 2x2 object puts the view 1.64 units
        // above its position.
        transform.position = RivisionPos(new Vector3(mapObject.transform.position.x, mapObject.transform.position.y + mapObject.SizeX * gridSize * 0.5f + mapObject.SizeY * gridSize * 0.5f, transform.position.z));
    }

    public void Follow(Transform transform, float? zoomSize = null, float duration = 1f)
    {
    }

    private IEnumerator UpdateAutoMove()
    {
        while (IsValidAutoMoved())
        {
            // At the default rate, a 0.1-unit step drops under the 0.0001 cutoff in
            // IsValidAutoMoved after about 273 frames.
            autoDragPos = autoDragPos - (autoDragPos * (AutoDragSpeed));

            transform.position = RivisionPos(transform.position + autoDragPos);

            yield return null;
        }
        coAutoDrag = null;
    }

    private void UpdateMove(Vector3 lastPos, Vector3 newPos, bool isDragSpeed)
    {
        Vector3 moveVec = Vector3.zero;

        // While dragging is locked, the touch position scrolls the camera only inside the edge
        // bands instead of panning it.
        if (IsDragLock)
        {
            moveVec = GetEdgeMovePostion(newPos);
            transform.position = RivisionPos(transform.position + moveVec);
            return;
        }


        float viewportSize = BaseCamera.orthographicSize / cameraDefaultSize;
        // The screen-pixel delta is reversed so the map follows the finger and is converted to
        // world units, and viewportSize below scales it with zoom. A 50-pixel move to the right
        // with DragSpeed 2 at viewportSize 1 moves the camera 1 unit left.
        Vector3 dragVector = (lastPos - newPos) / PixelPerUnit;

        if (isDragSpeed)
        {
            dragVector *= DragSpeed;
        }

        moveVec = dragVector * viewportSize;
        // Stores part of this step as the glide used by UpdateAutoMove after release.
        autoDragPos = moveVec * AutoDragRatio;

        transform.position = RivisionPos(transform.position + moveVec);
    }

    private void UpdateZoom(float offset, float zoomSpeed, bool positionHold = false)
    {
        // Positive offsets shrink the size, zooming in. An offset of 30 at zoomSpeed 1 lowers the
        // size by 30 * 0.33 / 100 = 0.099.
        var requestedSize = BaseCamera.orthographicSize - (offset * (zoomSpeed * ZoomSpeed) / PixelPerUnit);
        var tempZoomSize = Mathf.Clamp(requestedSize, CameraMinSize, CameraMaxSize);

        m_fZoomDistance = System.Math.Abs((tempZoomSize - CameraMinSize) / ((CameraMaxSize - CameraMinSize) * 1.1765f) - 1);

        SoundManager.ZoomEffectAmvienceVolume();

        // Map and view are compared in pixels, and the axis with less spare room decides whether
        // the size must shrink to fit the view inside the map. Because this runs after the clamp,
        // the map fit wins over CameraMinSize.
        var mapHeight = -MapSizeH.x + MapSizeH.y;
        var mapWidth = -MapSizeW.x + MapSizeW.y;

        var viewHeight = tempZoomSize * 2 * (PixelPerUnit);
        var viewWidth = BaseCamera.aspect * viewHeight;

        var spareHeight = mapHeight - viewHeight;
        var spareWidth = mapWidth - viewWidth;

        // Example: a 1000x800-pixel map at size 6 and aspect 16:9 gives spares of -400 and about
        // -1133. The width branch then sets the size to 1000 / 1.778 * 0.5 / 100, about 2.81.
        if (spareHeight < spareWidth)
        {
            if (spareHeight < 0)
                tempZoomSize = mapHeight * 0.5f / PixelPerUnit;
        }
        else
        {
            if (spareWidth < 0)
            {
                var fitHeight = mapWidth / BaseCamera.aspect;
                tempZoomSize = fitHeight * 0.5f / PixelPerUnit;
            }
        }

        bool bSizeChanged = true;

        if (BaseCamera.orthographicSize == tempZoomSize)
        {
            bSizeChanged = false;
        }

        BaseCamera.orthographicSize = tempZoomSize;

        if (positionHold == true)
            return;

        // Pans toward the world point under the first pinch by the same step as the size change. A
        // negative offset gives a negative distance, which Vector2.MoveTowards turns into a move
        // away from that point. An offset within ±0.1, or an unchanged size, leaves the position
        // alone.
        if ((offset > 0.1f || offset < -0.1f))
        {
            if (bSizeChanged)
                transform.position = Vector2.MoveTowards(transform.position, BaseCamera.ScreenToWorldPoint(TouchManager.FirstPinchPosToScreen), offset * (zoomSpeed * ZoomSpeed) / PixelPerUnit);
        }

        BaseCamera.transform.position = RivisionPos(BaseCamera.transform.position);
    }



    private Vector3 RivisionPos(Vector3 pos)
    {
        Vector3 resultPos = pos;

        // Refreshing cameraSize here means every clamp also updates CameraAreaW, CameraAreaH and
        // the edge test in _Move.
        float viewportSize = BaseCamera.orthographicSize / cameraDefaultSize;
        cameraSize = new Vector2(ScreenWidth * viewportSize * 0.5f, ScreenHeight * viewportSize * 0.5f) / PixelPerUnit;

        // Keeps the view's edges inside the map: with x bounds of -10..10 and a half-width of 9.6,
        // the center stays within -0.4..0.4.
        resultPos.x = Mathf.Clamp(resultPos.x, m_mapCameraPointW.x + cameraSize.x, m_mapCameraPointW.y - cameraSize.x);
        resultPos.y = Mathf.Clamp(resultPos.y, m_vecMapCameraPointH.x + cameraSize.y, m_vecMapCameraPointH.y - cameraSize.y);

        return resultPos;
    }

    private bool IsValidAutoMoved()
    {
        // Glide stops once every component is within 0.0001 world units, a hundredth of a pixel.
        float validMinSpeed = 0.01f / PixelPerUnit;

        if (autoDragPos.x < -validMinSpeed || validMinSpeed < autoDragPos.x ||
           autoDragPos.y < -validMinSpeed || validMinSpeed < autoDragPos.y)
            return true;
        return false;
    }

    [ContextMenu("InitDefaultValue")]
    private void InitDefaultValue()
    {
        // Pixel bounds become world units: a MapSizeW of (-1000, 1000) gives -10..10, a width of
        // 20 and a center x of 0.
        m_mapCameraPointW = MapSizeW / PixelPerUnit;
        m_vecMapCameraPointH = MapSizeH / PixelPerUnit;

        m_vecMapCameraSize.x = m_mapCameraPointW.y - m_mapCameraPointW.x;
        m_vecMapCameraSize.y = m_vecMapCameraPointH.y - m_vecMapCameraPointH.x;

        mapCenterPos.x = m_mapCameraPointW.x + (m_vecMapCameraSize.x) * 0.5f;
        mapCenterPos.y = m_vecMapCameraPointH.x + (m_vecMapCameraSize.y) * 0.5f;

    }

    #region Edge Move
    /// <summary>
    /// pos is in screen pixels. Each band adds a push toward its own edge, equal to the depth into
    /// the band divided by 400, from 0 at the inner border to about 0.2 world units at the screen
    /// edge. A corner adds both axes, and the push applies per call, not scaled by time.
    /// </summary>
    private Vector3 GetEdgeMovePostion(Vector3 pos)
    {
        Vector3 pVec = Vector3.zero;

        Rect UpRect = new Rect(0, Screen.height - EdgeRange, Screen.width, EdgeRange);
        Rect DownRect = new Rect(0, 0, Screen.width, EdgeRange);
        Rect LeftRect = new Rect(0, 0, EdgeRange, Screen.height);
        Rect RightRect = new Rect(Screen.width - EdgeRange, 0, EdgeRange, Screen.height);

        if (UpRect.Contains(pos))
        {
            pVec += new Vector3(0, (UpRect.yMin - pos.y) / (80 * 10) * -2, 0);
        }

        if (DownRect.Contains(pos))
        {
            pVec += new Vector3(0, (DownRect.yMax - pos.y) / (80 * 10) * -2, 0);
        }

        if (LeftRect.Contains(pos))
        {
            pVec += new Vector3((LeftRect.xMax - pos.x) / (80 * 10) * -2, 0, 0);
        }

        if (RightRect.Contains(pos))
        {
            pVec += new Vector3((RightRect.xMin - pos.x) / (80 * 10) * -2, 0, 0);
        }

        return pVec;
    }


    #endregion

    public Vector2 NextTargetCheck(Vector2 vecPos)
    {
        float x = m_vecMapCameraSize.x * 0.5f;
        float y = m_vecMapCameraSize.y * 0.5f;

        Vector2 CenterMapPosW = new Vector2(mapCenterPos.x - (x * 0.6f), mapCenterPos.x + (x * 0.6f));
        Vector2 CenterMapPosH = new Vector2(mapCenterPos.y - (y * 0.5f), mapCenterPos.y + (y * 0.5f));

        // The target zone spans the middle 60% of the map's width and 50% of its height, shifted 7
        // units left and 5 units down.
        CenterMapPosW = new Vector2(CenterMapPosW.x - 7f, CenterMapPosW.y - 7f);
        CenterMapPosH = new Vector2(CenterMapPosH.x - 5f, CenterMapPosH.y - 5f);

        Vector2 vecResult = Vector2.zero;

        // Near or past the zone's upper edge, the range runs from 0.25 half-widths below the
        // position up to that edge. Near the lower edge it runs from that edge up, and otherwise
        // it spans ±0.25 half-widths around the position. On a 20-unit map centered at 0, the zone
        // is -13..-1, so x = 0 draws from -2.5..-1.
        if (vecPos.x >= CenterMapPosW.y - (0.25f * x))
        {
            vecResult.x = UnityEngine.Random.Range((vecPos.x - (0.25f * x)), vecPos.x + (CenterMapPosW.y - vecPos.x));
            m_MoveAnimalSizeW = new Vector2((vecPos.x - (0.25f * x)), vecPos.x + (CenterMapPosW.y - vecPos.x));
        }
        else if (vecPos.x <= CenterMapPosW.x + (0.25f * x))
        {
            vecResult.x = UnityEngine.Random.Range(vecPos.x + (CenterMapPosW.x - vecPos.x), vecPos.x + (0.25f * x));
            m_MoveAnimalSizeW = new Vector2((vecPos.x + (CenterMapPosW.x - vecPos.x)), vecPos.x + (0.25f * x));
        }
        else
        {
            vecResult.x = UnityEngine.Random.Range(vecPos.x - (0.25f * x), vecPos.x + (0.25f * x));
            m_MoveAnimalSizeW = new Vector2((vecPos.x - (0.25f * x)), vecPos.x + (0.25f * x));
        }

        if (vecPos.y >= CenterMapPosH.y - (0.25f * y))
        {
            vecResult.y = UnityEngine.Random.Range((vecPos.y - (0.25f * y)), vecPos.y + (CenterMapPosH.y - vecPos.y));
            m_MoveAnimalSizeH = new Vector2((vecPos.y - (0.25f * y)), vecPos.y + (CenterMapPosH.y - vecPos.y));
        }
        else if (vecPos.y <= CenterMapPosH.x + (0.25f * y))
        {
            vecResult.y = UnityEngine.Random.Range(vecPos.y + (CenterMapPosH.x - vecPos.y), vecPos.y + (0.25f * y));
            m_MoveAnimalSizeH = new Vector2((vecPos.y + (CenterMapPosH.x - vecPos.y)), vecPos.y + (0.25f * y));
        }
        else
        {
            vecResult.y = UnityEngine.Random.Range(vecPos.y - (0.25f * y), vecPos.y + (0.25f * y));
            m_MoveAnimalSizeH = new Vector2((vecPos.y - (0.25f * y)), vecPos.y + (0.25f * y));
        }
        return vecResult;
    }

    public bool IsInCameraArea(Vector2 vecPos)
    {
        if (CameraAreaW.x < vecPos.x)
        {
            if (vecPos.x < CameraAreaW.y)
            {
                if (CameraAreaH.x < vecPos.y)
                {
                    if (vecPos.y < CameraAreaH.y)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public void OnTouchBegan(Vector3 pos, bool isFirstTouchedUI)
    {
        if (isLock || IsDragLock)
            return;

        if (TutorialManager.IsPlaying)
            return;

        // Touches cancel running move and zoom coroutines, except the first touch after Move sets
        // bStartMoveAndZoom.
        if (!bStartMoveAndZoom)
        {
            if (coMove != null)
            {
                StopCoroutine(coMove);
                coMove = null;
            }
            if (coZoom != null)
            {
                StopCoroutine(coZoom);
                coZoom = null;
            }
        }

        if (isFirstTouchedUI)
            return;

        bStartMoveAndZoom = false;
        // Zeroing the glide ends UpdateAutoMove's loop at its next check, so touching the map
        // stops a glide.
        autoDragPos = Vector3.zero;
    }

    public void OnTouchStationary(Vector3 pos, float time, bool isFirstTouchedUI)
    {
        if (isFirstTouchedUI || TutorialManager.IsPlaying)
            return;

        Vector3 moveVec = Vector3.zero;
        // Edge scrolling continues while a finger rests in an edge band, but only in edit modes
        // with dragging locked.
        if (SingletoneObject<MapManager>.Instance.IsEditMode || SingletoneObject<MapManager>.Instance.IsEditModeForAdmin)
        {
            if (IsDragLock)
            {
                moveVec = GetEdgeMovePostion(pos);
                transform.position = RivisionPos(transform.position + moveVec);
                return;
            }
        }


    }

    public void OnTouchMoved(Vector3 lastPos, Vector3 newPos, bool isFirstTouchedUI)
    {
        if (TutorialManager.IsPlaying)
            return;

        if (isFirstTouchedUI)
            return;

        // Drags pan only while IsLock is clear; a drag lock alone switches UpdateMove to edge
        // scrolling.
        if (!IsLock)
            UpdateMove(lastPos, newPos, true);
    }

    public void OnTouchEnded(Vector3 pos, bool isFirstTouchedUI)
    {
        if (TutorialManager.IsPlaying)
            return;

        if (coAutoDrag != null)
        {
            StopCoroutine(coAutoDrag);
            coAutoDrag = null;
        }

        if (isFirstTouchedUI)
            return;

        if (!IsLock && IsValidAutoMoved())
        {
            if (coAutoDrag == null) coAutoDrag = StartCoroutine(UpdateAutoMove());
        }
    }


    public void OnTouchCanceled(Vector3 pos, bool isFirstTouchedUI)
    {
    }

    public void OnLongTouched(Vector3 pos, bool isFirstTouchedUI)
    {
    }

    public void OnClicked(Vector3 pos, bool isFirstTouchedUI)
    {
    }

    public void OnPinchUpdated(float offset, float zoomSpeed, bool isFirstTouchedUI)
    {
        if (TutorialManager.IsPlaying)
            return;

        if (isFirstTouchedUI)
            return;

        if (null != SingletoneObject<UIManager>.Instance.OpenCurrUI)
        {
            UIAttribute UI_Att = SingletoneObject<UIManager>.Instance.OpenCurrUI.Attribute;
            // The condition reduces to UseDim, so any open UI that uses a dim blocks pinch zoom
            // whatever IsMovable is.
            if (!UI_Att.IsMovable && UI_Att.UseDim || UI_Att.UseDim) return;
        }


        if (!IsLock)
            UpdateZoom(offset, zoomSpeed);
    }
}
