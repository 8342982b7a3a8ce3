/*
 * Shows or hides a laser by scaling two parts. LaserStart grows the end's Y scale from 0 to
 * laserSize over one second. LaserStop, which also runs on each enable, shrinks both parts to
 * zero.
 */
using UnityEngine;
using DG.Tweening;

public class LaserObject : MonoBehaviour
{
    public Transform laserStart;
    public Transform laserEnd;

    public float laserSize = 90;


    private void OnEnable() {

        LaserStop(); 

    }

    public void LaserStart()
    {
        if (laserStart)
            laserStart.localScale = Vector3.one;
        if (laserEnd)
        {
            laserEnd.localScale = new Vector3(1,0,1);
            laserEnd.DOScaleY(laserSize, 1f).SetEase(Ease.OutCubic);
        }
    }

    public void LaserStop()
    {
        if (laserStart)
            laserStart.localScale = Vector3.zero;
        if (laserEnd)
            laserEnd.localScale = Vector3.zero;
    }
}
