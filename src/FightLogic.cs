using UnityEngine;

public class FightLogic
{
    public void Start()
    {
        
    }

}
