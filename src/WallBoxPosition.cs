/*
 * Places four wall transforms just outside the camera view each time the object is enabled, and
 * turns them on or off as a group with On and Off.
 */
using UnityEngine;

public class WallBoxPosition : MonoBehaviour
{
    public Transform rightWallTrans;
    public Transform leftWallTrans;
    public Transform topWallTrans;
    public Transform bottomWallTrans;

    private void OnEnable()
    {

        // World point of the screen's top-right corner. For example, (3, 5) puts the walls at x =
        // 4 and -4 and at y = 6 and -6, mirrored about the parent's local origin.
        Vector3 position = Camera.main.ScreenToWorldPoint(new Vector2(Camera.main.pixelWidth, Camera.main.pixelHeight));
        rightWallTrans.localPosition = new Vector3(position.x+1, 0);

        leftWallTrans.localPosition = new Vector3((- position.x)-1, 0);

        topWallTrans.localPosition = new Vector3(0, (position.y) + 1);
        bottomWallTrans.localPosition = new Vector3(0, (-position.y) - 1);
  
    }

    public void Off()
    {
        rightWallTrans.gameObject.SetActive(false);
        leftWallTrans.gameObject.SetActive(false);
        topWallTrans.gameObject.SetActive(false);
        bottomWallTrans.gameObject.SetActive(false);

    }

    public void On()
    {
        rightWallTrans.gameObject.SetActive(true);
        leftWallTrans.gameObject.SetActive(true);
        topWallTrans.gameObject.SetActive(true);
        bottomWallTrans.gameObject.SetActive(true);
    }
}
