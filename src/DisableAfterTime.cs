/*
 * Deactivates its GameObject once it has been enabled for disableTime seconds; each enable
 * restarts the count.
 */
using UnityEngine;

public class DisableAfterTime : MonoBehaviour
{
    public float disableTime;

    private float _currentDisableTime;

    void OnEnable()
    {
        _currentDisableTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (_currentDisableTime >= disableTime)
        {
            gameObject.SetActive(false);
            return;
        }

        _currentDisableTime += Time.deltaTime;
    }
}
