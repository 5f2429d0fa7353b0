/*
 * Keeps a vertical stack of up to four copies of a background template scrolling at a shared speed
 * and parallax. It spawns one piece per Update while fewer than four exist and destroys pieces
 * that fall below MIN_Y. RollingBackground owns and ticks it and fills the public settings before
 * the first Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParallaxedBackground
{
    private const float OBJECT_DISTANCE = 11.22f;
    private const int INITIAL_SPAWN = 2;

    public float ParallaxEffect = 1f;
    public float ObjectDistance = OBJECT_DISTANCE;
    public int Frequency = 1;

    public float SpeedMultiplier;
    public float Offset;
    public GameObject TemplateBackground;
    public List<Sprite> BackgroundSprites;
    public bool Above;

    public static float MIN_Y = -15f;

    private static Vector3 ORIGINAL_POSITION = new Vector3(0f, MIN_Y, 5f);

    private List<GameObject> m_arrBackgrounds;

    public ParallaxedBackground()
    {
        m_arrBackgrounds = new List<GameObject>();
        BackgroundSprites = new List<Sprite>();
    }

    public void Update()
    {
        if (m_arrBackgrounds.Count == 0)
        {
            SpawnBackground(ORIGINAL_POSITION);
        }
        else
        {
            Vector3 pos = m_arrBackgrounds[m_arrBackgrounds.Count - 1].transform.position;
            // Each new piece sits one OBJECT_DISTANCE above the newest one and slightly deeper on
            // z.
            Vector3 newPosition = new Vector3(pos.x, pos.y + OBJECT_DISTANCE, pos.z + 0.01f + Offset);

            if (m_arrBackgrounds.Count < 4)
                SpawnBackground(newPosition);
        }

        MoveBackground();
    }

    private void SpawnBackground(Vector3 position)
    {
        GameObject newBackground = GameObject.Instantiate(TemplateBackground, position, Quaternion.identity) as GameObject;

        m_arrBackgrounds.Add(newBackground);

        SpriteRenderer rend = newBackground.GetComponent<SpriteRenderer>();
        // Random.Range with int bounds excludes the maximum, so a Frequency of 1 or 2 always
        // yields 0 or 1 and every piece gets a sprite; larger values leave some pieces blank.
        if (Random.Range(0, Frequency) <= 1)
        {
			rend.sortingOrder	=  Above ? 11 : -201;

		    if (BackgroundSprites.Count > 0)
		        rend.sprite = BackgroundSprites[Random.Range(0, BackgroundSprites.Count)];
		    ResetHeights();
        }

        else
        {
            rend.sprite = null;
        }
    }

    private void ResetHeights()
    {
        // Restacks z from 5 + Offset, going down by 0.01 per piece in list order, so with Offset 2
        // the pieces get 7, 6.99 and 6.98.
        float additionalDepth = ORIGINAL_POSITION.z + Offset;
        foreach (GameObject go in m_arrBackgrounds)
        {
            go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, additionalDepth);
            additionalDepth -= 0.01f;
        }
    }

    private void MoveBackground()
    {
        List<GameObject> arrDelete = new List<GameObject>();
        foreach (GameObject go in m_arrBackgrounds)
        {
            // Pieces are collected and removed after the loop because the list cannot change
            // during enumeration; they still move this frame.
            if (go.transform.position.y < MIN_Y)
                arrDelete.Add(go);
            go.transform.position += RollingBackground.Speed * SpeedMultiplier;
            // x follows the camera, scaled by ParallaxEffect.
            go.transform.position = new Vector3(Camera.main.transform.position.x * ParallaxEffect, go.transform.position.y, go.transform.position.z);
        }
        foreach (GameObject go in arrDelete)
        {
            m_arrBackgrounds.Remove(go);
            GameObject.Destroy(go); 
        }
    }
}
