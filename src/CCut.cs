/*
 * Plays the "cut" sound and spawns the cut effect as a child of this object at z -200.
 */
using UnityEngine;

public class CCut : MonoBehaviour
{
    public GameObject _CutEffectPrefab;

    public void Cut()
    {
        AudioController.Play("cut");
        var cutEffect = Instantiate(_CutEffectPrefab, CUtils.WithZ(transform.position, -200.0f), Quaternion.identity) as GameObject;
        cutEffect.transform.parent = transform;
    }
}
