/*
 * Exposes LoadSprite through the shared Singleton base; its body does nothing.
 */
using UnityEngine;

public class ResourcesManager :Singleton<ResourcesManager>
{
    public void LoadSprite(string name) {
        
    }
}
