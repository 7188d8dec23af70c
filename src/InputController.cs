using UnityEngine;

public class InputController : MonoBehaviour
{
  [SerializeField]
  private CoreGameController coreGame;

  // Update is called once per frame
  void Update()
  {
    if (!coreGame.Playable())
    {
      return;
    }

    if (Input.GetMouseButtonDown(0))
    {
      coreGame.TryJump();
    }
  }
}
