/*
 * Drives frame-by-frame sprite animation for a building on the Image or SpriteRenderer of the same
 * GameObject, adding a SpriteRenderer when neither exists. SetData must run before SetResource or
 * Play, because both read buildingInfo and its config. SetResource chooses one of four looks: a
 * static sprite, an idle animation, a bank fill-level animation or a construction sprite. For
 * animations it calls Play, which loads the frames and starts the PlayAnimation coroutine. Play,
 * Stop and the coroutine share m_ieAnimation and currAnimationName, so one tracked coroutine runs
 * and a request for the current animation is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class BuildingSpriteAnimation : MonoBehaviour {
  [Header("[Target Componenet]")]
  private Image image;
  private SpriteRenderer spriteRenderer;
  private BuildingInfo buildingInfo;
  /// <summary>
  /// Writes go to the Image when there is one, otherwise to the SpriteRenderer. Image writes also
  /// call SetNativeSize so the rect matches the new sprite's pixel size.
  /// </summary>
  public Sprite targetSprite {
    get {
      if (null != image)
        return image.sprite;
      else if (null != spriteRenderer)
        return spriteRenderer.sprite;

      return null;
    }
    set {
      if (null != image) {
        image.sprite = value;
        image.SetNativeSize();
      } else if (null != spriteRenderer)
        spriteRenderer.sprite = value;
    }
  }
  /// <summary>
  /// This and the next two properties only act on a SpriteRenderer. With an Image they read 0, an
  /// empty string or zero-size bounds, and writes are ignored.
  /// </summary>
  public int sortingOrder {
    get {
      if (null != spriteRenderer)
        return spriteRenderer.sortingOrder;
      return 0;
    }
    set {
      if (null != spriteRenderer)
        spriteRenderer.sortingOrder = value;
    }
  }
  public string sortingLayerName {
    get {
      if (null != spriteRenderer)
        return spriteRenderer.sortingLayerName;
      return string.Empty;
    }
    set {
      if (null != spriteRenderer)
        spriteRenderer.sortingLayerName = value;
    }
  }
  public Bounds bounds {
    get {
      if (null != spriteRenderer)
        return spriteRenderer.bounds;
      return new Bounds(Vector2.zero, Vector2.zero);
    }
  }
  [Header("[Target Componenet]")]
  private IEnumerator m_ieAnimation;
  [Header("[State]")]
  private string currAnimationName = "none";
  private BuildingSpriteAnimationInfo spriteAnimationInfo;
  [Header("[Event]")]
  private UnityAction callback;
  [Header("[Option]")]
  public bool pause;
  public bool loop;
  public bool isReuseContinueCallBack;

  // Use this for initialization.
  private void Awake() {
    image = GetComponent<Image>();
    spriteRenderer = GetComponent<SpriteRenderer>();

    // Guarantees a renderer so targetSprite and the sorting properties have something to act on.
    if (null == image && null == spriteRenderer)
      spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
  }

  /// <summary>
  /// The BuildingInfo created here is overwritten on the next line, so buildingInfo always ends up
  /// as the argument, even when that is null.
  /// </summary>
  public void SetData(BuildingInfo _buildingInfo) {
    if (buildingInfo == null) {
      buildingInfo = new BuildingInfo();
    }
    buildingInfo = _buildingInfo;
  }

  public void SetResource() {
    // Stop resets currAnimationName to "none", so the Play calls below are not skipped as repeats
    // of the old animation.
    Stop();

    if (buildingInfo.CfgBuildAnimation == null) {
      var sprite = GameHelper.GetBuildingSprite(buildingInfo, buildingInfo.CfgBuild);
      if (targetSprite != sprite) {
        targetSprite = sprite;
      }
    }
    else {
      // With et at zero or below the building gets its idle look. Otherwise a construction sprite
      // is shown, but only when b_time is positive.
      if (buildingInfo.et <= 0 ) {

        // 은행
        if (buildingInfo.bNo == 1008) {
          if (UserManager.USER.bankInfo == null) {
            var sprite = GameHelper.GetBuildingSprite(buildingInfo, buildingInfo.CfgBuild);
            if (targetSprite != sprite) {
              targetSprite = sprite;
            }
          }
          else {
            string animationStr = null;
            // The fill ratio picks the look. For example, 30 of 100 gives 0.3 and plays "1_idle",
            // 0.05 keeps the static sprite, and 1.0 or more plays "3_idle".
            float percent = (float)UserManager.USER.bankCoin / (float)UserManager.USER.bankInfo.cfgBankLv.max_store;
            if (percent < 0.1f) {
              var sprite = GameHelper.GetBuildingSprite(buildingInfo, buildingInfo.CfgBuild);
              if (targetSprite != sprite) {
                targetSprite = sprite;
              }
              return;
            }
            else if (percent < 0.5f)
              animationStr = string.Format("1_{0}", "idle");
            else if (percent < 1f)
              animationStr = string.Format("2_{0}", "idle");
            else
              animationStr = string.Format("3_{0}", "idle");

            Play(animationStr);
          }
        }
        else
          Play("idle");
      }
      else if (buildingInfo.CfgBuild.b_time > 0) {
        // size is the larger side and size_2 the smaller, so 2x3 and 3x2 buildings both load
        // "Construction_3_2_" plus the grade.
        int size = buildingInfo.CfgBuild.size_x > buildingInfo.CfgBuild.size_y ? buildingInfo.CfgBuild.size_x : buildingInfo.CfgBuild.size_y;
        int size_2 = buildingInfo.CfgBuild.size_x < buildingInfo.CfgBuild.size_y ? buildingInfo.CfgBuild.size_x : buildingInfo.CfgBuild.size_y;

        var sprite = ResourceManager.Instance.LoadSpriteInAtlas("Building/Construction", string.Format("Construction_{0}_{1}_{2}", size, size_2,
          GameHelper.GetGrade(buildingInfo.rt, buildingInfo.et)));
        if (targetSprite != sprite) {
          targetSprite = sprite;
          // No coroutine runs for this name; it only marks the state as something other than
          // "none".
          currAnimationName = "constuction";
        }
      }
    }
  }

  /// <summary>
  /// Each frame lasts time / sprites.Length seconds, so time 1.0 with 4 sprites switches frames
  /// every 0.25 s. Elapsed time is added after each yield.
  /// </summary>
  private IEnumerator PlayAnimation() {
    if (spriteAnimationInfo == null) {
      if (null != m_ieAnimation)
        m_ieAnimation = null;
      yield break;
    }

    int Index = 0;
    float fFrame = 0.0f;

    if (null != image)
      image.sprite = spriteAnimationInfo.sprites[Index];
    else if (null != spriteRenderer)
      spriteRenderer.sprite = spriteAnimationInfo.sprites[Index];

    while (true) {
      // While paused, fFrame does not grow, so on resume the current frame continues from where it
      // stopped.
      if (pause) {
        yield return null;
        continue;
      }

      if (fFrame >= (spriteAnimationInfo.time / (spriteAnimationInfo.sprites.Length))) {
        fFrame = 0.0f;

        Index++;
        // When a non-looping run wraps past the last frame, the coroutine clears its state and
        // ends without showing frame 0 again.
        if (Index >= spriteAnimationInfo.sprites.Length) {
          Index = 0;
          if (loop == false) {
            if (null != m_ieAnimation)
              m_ieAnimation = null;
            currAnimationName = "none";

            // With no callback the building falls back to "idle". Because currAnimationName was
            // just set to "none", Play does not skip that request.
            if (callback != null) {
              callback();

              if (isReuseContinueCallBack == false)
                callback = null;
            }
            else
              Play("idle");

            yield break;
          }
        }

        targetSprite = spriteAnimationInfo.sprites[Index];
      }
      yield return null;
      fFrame += Time.deltaTime;
    }
  }

  [ContextMenu("Play")]
  public void Play(string animationName, bool loop = true, bool isReuseContinueCallBack = false, UnityAction callback = null) {
    if (currAnimationName.Equals(animationName) || buildingInfo.CfgBuild == null)
      return;

    Stop();

    spriteAnimationInfo = ResourceManager.GetSpriteAnimationInfo(buildingInfo.CfgBuild.no_re, animationName);
    if (spriteAnimationInfo == null || spriteAnimationInfo.sprites == null || spriteAnimationInfo.sprites.Length == 0) {
      var sprite = GameHelper.GetBuildingSprite(buildingInfo, buildingInfo.CfgBuild);
      if (targetSprite != sprite) {
        targetSprite = sprite;
      }
      return;
    }

    currAnimationName = animationName;
    this.loop = loop;
    this.isReuseContinueCallBack = isReuseContinueCallBack;
    this.callback = callback;

    if (null != image)
      image.sprite = spriteAnimationInfo.sprites[0];
    else if (null != spriteRenderer)
      spriteRenderer.sprite = spriteAnimationInfo.sprites[0];

    if (null != m_ieAnimation) {
      StopCoroutine(m_ieAnimation);
      m_ieAnimation = null;
    }

    m_ieAnimation = PlayAnimation();
    StartCoroutine(m_ieAnimation);
  }

  [ContextMenu("Pause")]
  private void Pause() {
    // Toggles the flag that PlayAnimation checks each frame; Stop sets it back to false.
    if (pause)
      pause = false;
    else
      pause = true;
  }

  [ContextMenu("Stop")]
  private void Stop() {
    if (null != m_ieAnimation) {
      StopCoroutine(m_ieAnimation);
      m_ieAnimation = null;
    }

    currAnimationName = "none";
    pause = false;
  }
}
