/*
 * Component holding runtime platforms and a testing flag; Awake does nothing.
 */
using UnityEngine;
using InControl;

public class InControlPlatformMgr : MonoBehaviour {

    public RuntimePlatform[] EnabledPlatforms;
    public bool TestingOveride;

    void Awake() {
    }
}
