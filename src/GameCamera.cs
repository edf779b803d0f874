/*
 * A persistent singleton camera that follows a target with smoothed motion and hosts screen
 * overlays for a night transition, rain and injury. ToNight resets two overlay objects to their
 * start positions and slides them toward their targets. It fires the blind callback halfway
 * through via Invoke, then fires the night callback and hides the blind overlay once it arrives.
 * ToMorning hides both overlays. Awake deactivates the object, so it has to be activated and given
 * a Target before LateUpdate runs, because LateUpdate reads target.position.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class GameCamera : MonoBehaviour
{
    public static GameCamera  instance;
    public float smoothTime = 2.0f;
    public float nightStartPosition = 30;
    public Vector3 nightTargetPosition = new Vector3(0, 0, 11);
    public float blindStartPosition = 15f;
    public Vector3 blindTargetPosition = new Vector3(-15, 0, 11);
    public GameObject night;
    public GameObject blind;
    public GameObject injuryMask;
    public ParticleSystem[] rainParticleSystems;
    public GameObject rainMask;
    public float nightMoveTime = 1.5f;
    private Transform target;
    public Transform Target
    {
        set
        {
            this.target = value;
        }
        get
        {
            return this.target;
        }
    }
    private float vectorZ = -10f;
    private float nightMoveSpeed;
    private float blindMoveSpeed;

    private UnityAction blindAction;
    private UnityAction nightAction;
    private Vector3 offset;

    void Awake()
    {
        if(instance == null) 
        {
            instance = this;
        }
        else if (instance != this) 
        {
            // Destroy takes effect at the end of the frame, so the rest of Awake still runs for
            // the duplicate.
            Destroy(gameObject);
        }    

        Init();
        this.gameObject.SetActive(false);
    }

    private void Init()
    {
        DontDestroyOnLoad(this.gameObject);

        // Speed is total travel divided by duration; with the defaults the night overlay gets (30
        // + 0) / 1.5 = 20 units per second.
        this.nightMoveSpeed = 
            (Mathf.Abs(this.nightStartPosition) + Mathf.Abs(this.nightTargetPosition.x)) / this.nightMoveTime;
        // The blind overlay uses the same duration, giving (15 + 15) / 1.5 = 20 units per second
        // with the defaults.
        this.blindMoveSpeed =
            (Mathf.Abs(blindStartPosition) + Mathf.Abs(this.blindTargetPosition.x)) / this.nightMoveTime;
    }

    public void InitPosition(float x, float y)
    {
        transform.position = new Vector3(x, y, this.vectorZ);
    }

    public void ToNight(UnityAction blindAction, UnityAction nightAction)
    {
        this.blindAction = blindAction;
        this.nightAction = nightAction;

        // Assigning a Vector2 sets local z to 0 while both targets have z = 11, so MoveTowards
        // also travels in z. With the defaults each overlay covers about 32 units at 20 per
        // second, roughly 1.6 s.
        this.blind.transform.localPosition = new Vector2(this.blindStartPosition, 0); 
        this.night.transform.localPosition = new Vector2(this.nightStartPosition, 0);
        
        this.blind.gameObject.SetActive(true);
        this.night.gameObject.SetActive(true);

        // The slide and the halfway callback run independently: BlindAction fires at nightMoveTime
        // / 2, 0.75 s by default, whatever the slide's progress.
        StartCoroutine("Night");
        Invoke("BlindAction", this.nightMoveTime / 2);
    }

    private IEnumerator Night()
    {
        // Only the blind overlay's arrival ends the loop. MoveTowards lands exactly on the target
        // once the remaining distance fits in one step, so the comparison becomes equal.
        while(this.blind.transform.localPosition != this.blindTargetPosition)
        {
            this.night.transform.localPosition = Vector3.MoveTowards(this.night.transform.localPosition, this.nightTargetPosition, this.nightMoveSpeed * Time.deltaTime);
            this.blind.transform.localPosition = Vector3.MoveTowards(this.blind.transform.localPosition, this.blindTargetPosition, this.blindMoveSpeed * Time.deltaTime);
            yield return null;
        }
        // This invokes the callback passed to the latest ToNight call, and a null callback throws
        // here.
        nightAction.Invoke();
        blind.gameObject.SetActive(false);
    }

    private void BlindAction()
    {
        this.blindAction.Invoke();        
    }

    public void ToMorning()
    {
        night.gameObject.SetActive(false);
        blind.gameObject.SetActive(false);
    }

    public void SetActiveRain(bool active)
    {
        if(active)
        {
            rainMask.gameObject.SetActive(true);
            for(int i = 0; i < this.rainParticleSystems.Length; i++)
            {
                if(!this.rainParticleSystems[i].isPlaying)
                {
                    this.rainParticleSystems[i].Play();
                }
            }
        }
        else
        {
            for(int i = 0; i < this.rainParticleSystems.Length; i++)
            {
                rainMask.SetActive(false);
                if(this.rainParticleSystems[i].isPlaying)
                {
                    this.rainParticleSystems[i].Stop();
                }
            }
        }
    }

    public void SetActiveInjuryMask(bool active)
    {
        this.injuryMask.SetActive(active);
    }

    void LateUpdate()
    {
        Vector3 desiredPosition = target.position + this.offset;
        // A Lerp factor of smoothTime * deltaTime closes that fraction of the gap each frame: 2.0
        // at 60 fps closes about 3.3%, which eases the camera in more slowly the closer it gets.
        Vector3 position = Vector3.Lerp(transform.position, desiredPosition, this.smoothTime * Time.deltaTime);
        // z is forced back so the target's depth is never blended into the camera position.
        position.z = this.vectorZ;
        transform.position = position;
    }
}
