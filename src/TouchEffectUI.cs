/*
 * Replays a touch animation wherever the primary button or a touch goes down; Awake parks the
 * effect far off-screen until the first press.
 */
using UnityEngine;


public class TouchEffectUI : MonoBehaviour
{
    public GameObject touchEffect;
    public float activeFalseTime;
    Animator touchEffectAnimator;
    
    void Awake()
    {
        touchEffectAnimator = touchEffect.GetComponent<Animator>();
        touchEffect.transform.position = new Vector3(10000f, 10000f, 0f);
    }
    
	void Update ()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Deactivating and then activating the effect restarts it for repeated taps.
            touchEffect.SetActive(false);
            touchEffect.SetActive(true);
            touchEffect.transform.position = Input.mousePosition;
            touchEffectAnimator.Play("Play");
        }
    }
}
