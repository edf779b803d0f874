/*
 * Moves the object upward from its start position at scrollSpeed and jumps back every tileSizeZ
 * units.
 */
using UnityEngine;
public class Scroller:MonoBehaviour {
public float scrollSpeed;
 public float tileSizeZ = 1F;
 private Vector3 startPosition;
 void Start () {
  startPosition = transform.position;
 }
 void Update () {
  // Repeat wraps into [0, tileSizeZ): speed 0.5 at time 3 gives 1.5, which wraps to 0.5.
  float newPosition = Mathf.Repeat (Time.time * scrollSpeed, tileSizeZ);
  transform.position = startPosition + Vector3.up * newPosition ;
 }
}
