using UnityEngine;

/// <summary>
/// Camera-facing sprite that drifts up and away and fades out over its lifetime, then destroys
/// itself.
/// </summary>
public class HitSprite : MonoBehaviour {
  private float lifeTime = 3.5f;
  private float originalLifetime = 3.5f;
  private float m_speed;

  public static GameObject Create(string name, Vector3 pos)
  {
    return Create(name, pos, .5f, 2f);
  }

  public static GameObject Create(string name, Vector3 pos, float duration)
  {
    return Create(name, pos, duration, 2f);
  }

  /// <summary>
  /// Returns null when the texture is missing, yet the object still exists; its lifetime is set to
  /// 0 so it destroys itself next frame.
  /// </summary>
  public static GameObject Create(string name, Vector3 pos, float duration, float speed)
  {
    GameObject kSprite = new GameObject();
    kSprite.AddComponent<HitSprite>();
    kSprite.GetComponent<HitSprite>().lifeTime = duration;
    kSprite.GetComponent<HitSprite>().originalLifetime = duration;

    kSprite.AddComponent<SpriteRenderer>();
    kSprite.GetComponent<HitSprite>().m_speed = speed;
    
    Texture2D t = Resources.Load(name) as Texture2D;
    if (t == null)
    {
      // Silent failures will be better.  Non destructive and nobody needs to know besides developers
      Debug.LogWarning("Can't find hitsprite texture: " + name);
      kSprite.GetComponent<HitSprite>().lifeTime = 0;
      return null;
    }
    Sprite kNewSprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(.5f, .5f));

    SpriteRenderer sr = kSprite.GetComponent<SpriteRenderer>();
    sr.sprite = kNewSprite;
    kSprite.transform.localScale = new Vector3(.6f, .6f, .6f);
    kSprite.transform.position = pos;
    // Always roll so we are flat to the camera.  Avoid shader complications
    // Uses the main camera's local rotation, which equals its world rotation only when the camera
    // has no parent.
    kSprite.transform.rotation =  Camera.main.transform.localRotation;

    return kSprite;
  }

  // Update is called once per frame
  void Update () {
    // Moves along +y and +z at m_speed units per second.
    gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + (Time.deltaTime * m_speed), gameObject.transform.position.z + (Time.deltaTime * m_speed));
    Color c = renderer.material.color;
    // Alpha falls linearly from 1 to 0, e.g. 0.25 s left of 0.5 s gives alpha 0.5.
    renderer.material.color = new Color(c.r, c.g, c.b, (lifeTime / originalLifetime));
 
    lifeTime -= Time.deltaTime;
    if (lifeTime <= 0)
    {
      Destroy(gameObject);
    }
  }
}
