/*
 * Shows another player's username above their head. It is hidden for the local player and on
 * dedicated servers.
 */
using UnityEngine;

public class NameTag : MonoBehaviour
{

    private TextMesh textMesh;
    private EntityPlayer player;

    public float renderNameTag = 4f;

    // Use this for initialization
    void Start()
    {
        player = GetComponentInParent<EntityPlayer>();
        textMesh = GetComponentInChildren<TextMesh>();
    }

    // Update is called once per frame
    void Update()
    {
        if(player.isLocalPlayer){
            gameObject.SetActive(false);
            return;
        }

        if (player.isServer && !player.isClient)
        {
            gameObject.SetActive(false);
            return;
        }

        // The text is reassigned only when the username differs from what is shown.
        if(!textMesh.text.Equals(player.USERNAME))
        {
            textMesh.text = player.USERNAME;
        }
    }
}
