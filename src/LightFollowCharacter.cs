/*
 * Turns this light to follow the character. Each frame the character's x is mapped across the game
 * width to 0..1, shaped by curve, and used to pick a yaw between minYRot and maxYRot at the fixed
 * pitch xRot.
 */
using UnityEngine;

public class LightFollowCharacter : MonoBehaviour
{
    [SerializeField]
    private float xRot;

    [SerializeField]
    private float minYRot;

    [SerializeField]
    private float maxYRot;

    [SerializeField]
    private AnimationCurve curve;

    private CoreGameController coreGame;

    void Awake()
    {
        coreGame = GetComponentInParent<CoreGameController>();
    }

    void Update()
    {
        if (coreGame != null && coreGame.Character != null)
        {
            float charX = coreGame.Character.transform.position.x;
            // The left edge gives 0, the center 0.5 and the right edge 1. For example, gameWidth
            // 10 and x 2.5 give 0.75.
            float position = (charX + coreGame.levelDef.gameWidth * 0.5f) / coreGame.levelDef.gameWidth;

            float yRot = Mathf.Lerp(minYRot, maxYRot, curve.Evaluate(position));
            Quaternion rot = Quaternion.Euler(xRot, yRot, 0f);

            transform.rotation = rot;
        }
    }
}
