/*
 * Swings the object about z from its starting angle by rotateValue degrees and back, at speed
 * degrees per second, with the sign of speed setting the direction. A rotatetype of 1 stops after
 * the outward swing, 2 stops after the return, and any other value repeats. In the Main scene it
 * registers with GameManager so that Pause can freeze it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RotateSelf : MonoBehaviour, Pauser
{
    public float rotateValue;
    public float speed;
    public byte rotatetype;
    float baseRotateZ;

    float direction;
    bool boGo = true;
    bool boEnd = false;
    float currentRotateAbs = 0;

    private bool pause = false;
    public void Pause(bool boPause)
    {
        pause = boPause;
    }

    private void Start()
    {
        if (SceneManager.GetActiveScene().name == "Main")
            Singleton<GameManager>.Instance.RegistPauser(this);
        baseRotateZ = transform.rotation.eulerAngles.z;
        direction = speed / Mathf.Abs(speed);
    }

    private void Update()
    {
        // A zero speed returns here before direction, which is NaN in that case, is ever used.
        if (boEnd || rotateValue == 0 || speed == 0 || pause)
            return;

        if (boGo)
        {
            var curSpeed = speed * Time.deltaTime;
            // Each end is snapped to exactly once the next step would reach it: with rotateValue
            // 30, speed 60 and 0.1 s frames, four 6° steps reach 24 and the fifth snaps to
            // base+30.
            if (currentRotateAbs + Mathf.Abs(curSpeed)>= rotateValue)
            {
                var vecRotateZ = baseRotateZ + rotateValue * direction;
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, vecRotateZ));
                boGo = false;
                if (rotatetype == 1)
                    boEnd = true;
                currentRotateAbs = 0;
            }
            else
            {
                var tmp = transform.rotation.eulerAngles.z + curSpeed;
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, tmp));
                currentRotateAbs += Mathf.Abs(curSpeed);
            }
        }
        else
        {
            var curSpeed = -speed * Time.deltaTime;
            if (currentRotateAbs + Mathf.Abs(curSpeed) >= rotateValue)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, baseRotateZ));
                boGo = true;
                if (rotatetype == 2)
                    boEnd = true;
                currentRotateAbs = 0;
            }
            else
            {
                var tmp = transform.rotation.eulerAngles.z + curSpeed;
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, tmp));
                currentRotateAbs += Mathf.Abs(curSpeed);
            }
        }
    }
}
