/*
 * Spawns a TapReaction at each new mouse click or touch. It places the reaction at the matching
 * world point under the main camera, so the reaction moves with the camera.
 */
using System.Linq;
using UnityEngine;

public class TapReactionManager : MonoBehaviour {

    [SerializeField] private TapReaction tapReactionPrefab;

    private void Update() {
        // A touch is also reported as a mouse click; the touch loop below takes it.
        if (Input.GetMouseButtonDown(0) && Input.touchCount == 0) {
            OnTap(Input.mousePosition);
        }

        if (Input.touchCount > 0) {
            // Only touches that began this frame count, so a held finger spawns just one reaction.
            foreach(var touch in Input.touches.Where(it => it.phase == TouchPhase.Began)) {
                OnTap(touch.position);
            }
        }
    }

    private void OnTap(Vector3 position) {
        var reaction = Instantiate(tapReactionPrefab);
        reaction.transform.position = Camera.main.ScreenToWorldPoint(position);
        reaction.transform.parent = Camera.main.transform;
        reaction.Show();
    }
}
