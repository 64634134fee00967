/*
 * Each enable snaps the object to local x -3288 and slides it to 0 over half a second.
 */
using DG.Tweening;
using UnityEngine;

public class SlideOnEnable : MonoBehaviour {
    private void OnEnable() {
        this.transform.localPosition = new Vector3(-3288, 0, 0);
        this.transform.DOLocalMoveX(0, .5f);
    }
}
