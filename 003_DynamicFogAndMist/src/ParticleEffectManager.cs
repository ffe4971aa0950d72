/*
 * Plays particle prefabs loaded by name from Resources/ParticleEffects, either at a point with an
 * optional facing or attached to a networked object. On a server that is not also a client, each
 * call becomes a client RPC, which CallRpc* write by hand and the static constructor routes to
 * InvokeRpc*. On clients and hosts the same methods instantiate the prefab, parent it to this
 * manager, and destroy it once it stops playing. Clients skip effects farther than
 * PARTICLE_DISTANCE from the local player. Instance finds the manager by its tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class ParticleEffectManager : NetworkBehaviour {
    /// <summary>
    /// Hash ids set in the static constructor and written into each RPC message, so a receiver can
    /// pick the matching invoke delegate.
    /// </summary>
    private static int kRpcRpcParticleEffect;
    private static int kRpcRpcParticleEffectFollow;
    
    /// <summary>
    /// Cull radius in world units; the check uses "&gt;", so an effect 200 units away plays and one
    /// 201 units away is skipped.
    /// </summary>
    public static int PARTICLE_DISTANCE = 200;

    // Server or Client (Client).
    public void PlayParticleEffectFollowing(string par1, GameObject par2, Vector3 par3)
    {
        // The follow RPC sends the target through its NetworkIdentity, so a target without one is
        // rejected before either branch runs.
        if (par2 == null || par2.GetComponent<NetworkIdentity>() == null)
        {
            print("Can't spawn particle that follows Object without NetworkIdentity.");
            return;
        }
        // A host is both server and client, so it takes the else branch and plays the effect
        // itself.
        if (isServer && !isLocalPlayer && !isClient)
        {
            CallRpcParticleEffectFollow(par1, par2, par3);
        }
        else
        {
            // Unlike PlayParticleEffect, this method also skips the effect when there is no local
            // player.
            if (!isClient || EntityPlayer.localEntityPlayer == null || Vector3.Distance(EntityPlayer.localEntityPlayer.transform.position, par2.transform.position) > PARTICLE_DISTANCE)
            {
                return;
            }
            GameObject prefab = Resources.Load("ParticleEffects/" + par1) as GameObject;
            if (prefab == null)
            {
                return;
            }
            GameObject effect = UnityEngine.Object.Instantiate(prefab);
            if (effect == null || effect.GetComponent<ParticleSystem>() == null)
            {
                return;
            }
            effect.transform.position = par2.transform.position + par3;
            // Points ParticleFollow at the followed transform with the same offset used for the
            // start position; only the ParticleSystem component was checked above.
            effect.GetComponent<ParticleFollow>().target = par2.transform;
            effect.GetComponent<ParticleFollow>().offset = par3;
            // Parenting groups the spawned effects under this manager, and they are destroyed
            // along with it.
            effect.transform.SetParent(transform);
            StartCoroutine(PlayEffect(effect.GetComponent<ParticleSystem>()));
        }
    }

    // Server or Client (Client).
    public void PlayParticleEffect(string par1, Vector3 par2, Vector3 par3)
    {
        if (isServer && !isLocalPlayer && !isClient)
        {
            CallRpcParticleEffect(par1, par2, par3);
        }
        else
        {
            // Loaded before the distance check, so an unknown name returns without any position
            // test.
            Object obj = Resources.Load("ParticleEffects/" + par1);
            if (obj == null)
            {
                return;
            }
            // Distance culling applies only in the build index 2 scene with a local player
            // present; in other scenes the effect always plays.
            if (SceneManager.GetActiveScene().buildIndex == 2 && isClient && EntityPlayer.localEntityPlayer != null && Vector3.Distance(EntityPlayer.localEntityPlayer.transform.position, par2) > PARTICLE_DISTANCE)
            {
                return;
            }
            GameObject effect = UnityEngine.Object.Instantiate(obj as GameObject);
            if (effect == null || effect.GetComponent<ParticleSystem>() == null)
            {
                return;
            }
            effect.transform.position = par2;
            // A zero direction keeps the prefab's own rotation, because LookRotation needs a
            // non-zero forward vector.
            if (par3 != Vector3.zero)
            {
                effect.transform.rotation = Quaternion.LookRotation(par3);
            }
            effect.transform.SetParent(transform);
            StartCoroutine(PlayEffect(effect.GetComponent<ParticleSystem>()));
        }
    }

    // Server (Client).
    [ClientRpc]
    private void RpcParticleEffect(string par1, Vector3 par2, Vector3 par3)
    {
        // Runs on each client, where isClient is true, so the call takes the local branch instead
        // of sending again.
        PlayParticleEffect(par1, par2, par3);
    }

    [ClientRpc]
    // Server (Client).
    private void RpcParticleEffectFollow(string par1, GameObject par2, Vector3 par3)
    {
        PlayParticleEffectFollowing(par1, par2, par3);
    }

    // Local.
    private IEnumerator PlayEffect(ParticleSystem par1)
    {
        par1.Play();
        // Checks once per frame and destroys the effect object in the first frame in which
        // isPlaying is false.
        while (par1.isPlaying)
        {
            yield return null;
        }
        Destroy(par1.gameObject);
    }
    
    public static ParticleEffectManager Instance()
    {
        // Returns null when no object carries the tag, so callers must check the result.
        GameObject peManager = GameObject.FindGameObjectWithTag("ParticleEffectManager");
        if (peManager != null)
        {
            return peManager.GetComponent<ParticleEffectManager>();
        }
        return null;
    }
    
    /// <summary>
    /// Registers both invoke delegates under their hash ids, so incoming RPC messages for this type
    /// reach InvokeRpc*.
    /// </summary>
    static ParticleEffectManager() {
        ParticleEffectManager.kRpcRpcParticleEffect = -2056464957;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ParticleEffectManager), ParticleEffectManager.kRpcRpcParticleEffect, new NetworkBehaviour.CmdDelegate(ParticleEffectManager.InvokeRpcRpcParticleEffect));
        ParticleEffectManager.kRpcRpcParticleEffectFollow = 484073300;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ParticleEffectManager), ParticleEffectManager.kRpcRpcParticleEffectFollow, new NetworkBehaviour.CmdDelegate(ParticleEffectManager.InvokeRpcRpcParticleEffectFollow));
        NetworkCRC.RegisterBehaviour("ParticleEffectManager", 0);
    }

    void UNetVersion() {}

    protected static void InvokeRpcRpcParticleEffect(NetworkBehaviour obj, NetworkReader reader)
    {
        // Logs an error and returns on a process without an active client.
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcParticleEffect called on server.");
            return;
        }
        ((ParticleEffectManager)obj).RpcParticleEffect(reader.ReadString(), reader.ReadVector3(), reader.ReadVector3());
    }

    protected static void InvokeRpcRpcParticleEffectFollow(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcParticleEffectFollow called on server.");
            return;
        }
        ((ParticleEffectManager)obj).RpcParticleEffectFollow(reader.ReadString(), reader.ReadGameObject(), reader.ReadVector3());
    }

    public void CallRpcParticleEffect(string par1, Vector3 par2, Vector3 par3)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcParticleEffect called on client.");
            return;
        }
        // Layout: two shorts, the packed RPC hash, this object's netId, then the three arguments.
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)ParticleEffectManager.kRpcRpcParticleEffect);
        // The netId lets clients find this manager's object and call the RPC on it.
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(par1);
        networkWriter.Write(par2);
        networkWriter.Write(par3);
        // Sent on channel 0.
        SendRPCInternal(networkWriter, 0, "RpcParticleEffect");
    }

    public void CallRpcParticleEffectFollow(string par1, GameObject par2, Vector3 par3)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcParticleEffectFollow called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)ParticleEffectManager.kRpcRpcParticleEffectFollow);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(par1);
        // Writes the target by its network identity; the client reads it back with ReadGameObject.
        networkWriter.Write(par2);
        networkWriter.Write(par3);
        SendRPCInternal(networkWriter, 0, "RpcParticleEffectFollow");
    }

    /// <summary>
    /// Returns false because this behaviour has no state to sync; it uses RPCs only.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }

    /// <summary>
    /// Reads nothing, matching OnSerialize, which writes nothing.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
