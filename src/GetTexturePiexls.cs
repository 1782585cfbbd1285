using System.Collections.Generic;
using UnityEngine;

public class GetTexturePiexls : MonoBehaviour
{
    public List<Texture2D> texture2Ds;
    // Start is called before the first frame update
    void Start()
    {
        // Counts the pixels with any alpha above zero. Pixels with alpha exactly 0 are not
        // counted. GetPixels needs the texture to be imported as readable.
        for (int i = 0; i < texture2Ds.Count; i++)
        {
            Color[] colors = texture2Ds[i].GetPixels();
            int length = colors.Length;
            int count = 0;
            for (int j = 0; j < length; j++)
            {
                if (colors[j].a > 0f)
                {
                    count++;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
