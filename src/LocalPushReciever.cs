/*
 * Component whose enable, disable and receive methods are all empty.
 */
using UnityEngine;

public class LocalPushReciever : MonoBehaviour {
    void OnEnable() {
    }

    void OnDisable() {
    }

    void ReceiveLocalPush() {
    }
}
