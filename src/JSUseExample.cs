/*
 * Draws a Connect button that, when clicked, sends a message to components on this GameObject, and
 * logs when either event method is called.
 */
using System;
using UnityEngine;

[Serializable]
public class JSUseExample : MonoBehaviour
{
    public virtual void OnGUI()
    {
        if (GUI.Button(new Rect(10, 70, 200, 70), "Connect"))
        {
            // By default SendMessage requires a receiver, so Unity logs an error if no component
            // here has this method.
            this.gameObject.SendMessage("ConnectToPlaySertivce");
        }
    }

    public virtual void PlayerConnectd()
    {
        Debug.Log("Player Connected Event received");
    }

    public virtual void PlayerDisconected()
    {
        Debug.Log("Player Disconected Event received");
    }
}
