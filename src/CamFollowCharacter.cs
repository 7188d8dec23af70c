/*
 * Keeps the camera at x = 0 above the character, no lower than yMin and never moving down, and
 * pulls it back along z so the view spans the game width plus addWidth; it also drives the
 * animator's Left flag.
 */
using TORVEVIK.UnityToolkit;
using UnityEngine;

public class CamFollowCharacter : MonoBehaviour
{
  [SerializeField]
  private float addWidth;
  [SerializeField]
  private float yMin;
  [SerializeField]
  private Vector3 delta;
  
  [SerializeField]
  public Camera cam;
  [SerializeField]
  private Animator anim;

  private Character charac;
  private LevelDef level;

  // Start is called before the first frame update
  void Start()
  {

  }

  public void Reset(Character charac, LevelDef levelDef)
  {
    this.charac = charac;
    this.level = levelDef;

    var pos = charac.transform.position;
    pos.y = Mathf.Max(yMin, pos.y);
    pos += delta;
    this.transform.position = pos;

    Update();
  }

  // Update is called once per frame
  void Update()
  {
    var pos = charac.transform.position;
    pos.y = Mathf.Max(yMin, pos.y);
    pos.x = 0.0f;
    pos += delta;

    // Avoid to go down
    if(pos.y < this.transform.position.y)
    {
      pos.y = this.transform.position.y;
    }
    pos.z = CameraUtils.GetCamZForFrustumWidthAtZ(cam, 0.0f, level.gameWidth + addWidth);

    this.transform.position = pos;

    // True when IsLeft and Jumping differ: standing on the left wall, or jumping away from the
    // right one.
    var left = (charac.IsLeft && !charac.Jumping) || (!charac.IsLeft && charac.Jumping);
    anim.SetBool("Left", left);
  }
}
