/*
 * Scrolls a cloud left at spd units per second. Once its right edge passes the left screen edge,
 * it is placed just past the right edge at a random viewport height of 0.6 to 0.8 and given a new
 * random speed of 2 to 5.
 */
using UnityEngine;

public class GMSculptCloud : MonoBehaviour
{
    public SpriteRenderer sprite;

    Transform thisTRS;

    public float spd=2F;
    void Start()
    {
        thisTRS = transform;
    }

    void Update()
    {
        thisTRS.Translate(Vector3.left * Time.deltaTime * spd);

        Camera cam = GMSceneManager.SceneMgr.PlayScene._mainCamera;
        float xSize = sprite.bounds.size.x * 0.5F;
        Vector3 cloudPos = thisTRS.position;
        // The test uses the right edge (centre plus half the sprite width), so the cloud only
        // wraps after it is entirely off screen.
        cloudPos.x += xSize;
        Vector3 spritePos = cam.WorldToViewportPoint(cloudPos);
        if (spritePos.x < 0F)
        {
            Vector3 zeroVec3 = Vector3.zero;
            zeroVec3.x = xSize;
            zeroVec3 = cam.ScreenToWorldPoint(zeroVec3);
            zeroVec3 = cam.WorldToViewportPoint(zeroVec3);
            spritePos.x = 1F + zeroVec3.x;
            spritePos.y = UnityEngine.Random.Range(0.6F, 0.8F);

            thisTRS.position = cam.ViewportToWorldPoint(spritePos);            
            spd = UnityEngine.Random.Range(2F, 5F);
        }
    }
}
