/*
 * Builds the current level from an XML resource chosen by LevelIndex. Each layer node becomes a
 * Layer ring at a fixed radius, and each element node inside it becomes a tile placed at the next
 * slot around that ring. The created layers and elements are kept in lists that drive per-frame
 * rotation, GUI drawing, and the locking or unlocking of trapdoors by index. LevelIndex, Stars and
 * LayerCount are static, so they outlive each instance and are read by other classes such as the
 * overlay.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Class used to load and handle levels.
/// </summary>
public class Level : MonoBehaviour
{
    /// <summary>
    /// A layer's slot count is (1 + 2 × layer number) × 4, giving 4, 12, 20 and 28 slots for layers
    /// 0 to 3.
    /// </summary>
    private static int LAYER_START = 4;
    private static int LAYER_FREQ = 2;
    private static int LAYER_NO = 4;
    /// <summary>
    /// Outer radius for each layer number, which also becomes the inner radius of the next layer.
    /// </summary>
    private static float[] LAYER_DISTANCE = { 0.8f, 2.18f, 3.48f, 4.83f, 6f, 10f };

    /// <summary>
    /// Level index.
    /// </summary>
    public static int LevelIndex = 0;

    /// <summary>
    /// Number of stars gathered by the player.
    /// </summary>
    public static int Stars = 0;

    /// <summary>
    /// Total Layer count. Updated after the level is loaded (the Awake method is called).
    /// </summary>
    public static int LayerCount = 0;

    /// <summary>
    /// Holds the outer radius of the last layer built, so each Layer's inner collider matches the
    /// ring inside it; it starts at 0 for the innermost layer.
    /// </summary>
    private float m_prevDistanceToCenter = 0;

    private List<Layer> m_arrLayers = new List<Layer>();
    private List<LevelElement> m_arrElements = new List<LevelElement>();

    private void Awake()
    {
        LoadXml();
        // Stars is reset after loading so each level begins at zero.
        Stars = 0;
    }

    /// <summary>
    /// Loads a level.
    /// </summary>
    public void LoadXml()
    {
        TextAsset text = Resources.Load<TextAsset>("levels/level" + LevelIndex);

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(text.text);

        // The document's first child node is taken as the level root, and only its direct layer
        // children are read.
        XmlNode element = doc.ChildNodes[0];

        int layerNumber = 0;

        foreach (XmlNode child in element.ChildNodes)
        {
            if (child.Name == "layer")
            {
                int layerIndex = 1 + layerNumber * LAYER_FREQ;

                GameObject layerHolder = new GameObject("LAYER " + layerNumber);
                Layer l = layerHolder.AddComponent<Layer>();

                // FIXED is optional; without it the layer stays rotatable.
                if (child.Attributes["FIXED"] != null)
                {
                    l.Fixed = bool.Parse(child.Attributes["FIXED"].Value);
                }

                m_arrLayers.Add(l);

                float distanceToCenter = LAYER_DISTANCE[layerNumber];

                int elementCount = layerIndex * LAYER_START;

                // Init is called after Fixed is set because it chooses the red or green glow
                // sprite from it.
                l.Init(distanceToCenter, m_prevDistanceToCenter, layerNumber);
                m_prevDistanceToCenter = distanceToCenter;

                l.transform.parent = transform;

                int elementNumber = 0;

                // Collider shape template for this layer's tiles, loaded from a prefab per layer
                // number.
                GameObject temp = Resources.Load<GameObject>("colliders/layer" + (layerNumber + 1));
                PolygonCollider2D polygonCollider = temp.GetComponent<PolygonCollider2D>();

                foreach (XmlNode layerChild in child.ChildNodes)
                {
                    if (layerChild.Name == "element")
                    {
                        // An empty element still uses up a slot, so later tiles keep their
                        // positions.
                        if (layerChild.InnerText == "empty")
                        {
                            elementNumber++;
                        }
                        else
                        {
                            GameObject tile = Resources.Load<GameObject>("tiles/" + layerChild.InnerText);

                            GameObject hold = Instantiate(tile) as GameObject;
                            // Each tile gets two copies of the template shape: one trigger
                            // collider and one solid collider.
                            PolygonCollider2D col = hold.AddComponent<PolygonCollider2D>();
                            col.isTrigger = true;
                            col.points = polygonCollider.points;

                            col = hold.AddComponent<PolygonCollider2D>();
                            col.points = polygonCollider.points;

                            // Slots start at the top (π/2) and step clockwise by 2π /
                            // elementCount. On layer 0, its 4 slots sit at 90°, 0°, -90° and
                            // -180°; on layer 1, each of its 12 steps is 30°. elementCount is
                            // always a multiple of 4, so the integer halving is exact.
                            float angle = Mathf.PI / 2 - Mathf.PI / (elementCount / 2) * elementNumber;
                            float x = Mathf.Cos(angle) * distanceToCenter;
                            float y = Mathf.Sin(angle) * distanceToCenter;

                            LevelElement le = hold.AddComponent<LevelElement>();

                            hold.transform.position = new Vector3(x, y);
                            hold.transform.rotation = Quaternion.EulerAngles(new Vector3(0, 0, -Mathf.PI / 2 + angle));
                            hold.transform.localScale = new Vector3(.2f, .2f, .2f);
                            // Parenting to the layer makes the tile turn together with its ring.
                            hold.transform.parent = l.transform;

                            if (layerChild.Attributes["INDEX"] != null)
                            {
                                le.Index = int.Parse(layerChild.Attributes["INDEX"].Value);
                            }

                            if (layerChild.Attributes["COLOR"] != null)
                            {
                                le.Polarity = (Robot.Polarity)System.Enum.Parse(typeof(Robot.Polarity), layerChild.Attributes["COLOR"].Value);
                            }

                            m_arrElements.Add(le);

                            // Init runs only after Index and Polarity are set from the optional
                            // INDEX and COLOR attributes, and after the element has been listed.
                            le.Init(this, layerChild.InnerText, layerNumber);

                            elementNumber++;
                        }
                    }
                }
                layerNumber++;
            }
        }
        // LayerCount counts only the layer nodes actually built.
        LayerCount = m_arrLayers.Count;
    }

    /// <summary>
    /// Updates the rotation of the layers. Should be called in Update().
    /// </summary>
    public void UpdateLayerRotation()
    {
        foreach (Layer l in m_arrLayers)
        {
            l.UpdateLayer();
        }
    }

    /// <summary>
    /// Draws the layers. Must be called in OnGUI().
    /// </summary>
    public void DrawLayers()
    {
        foreach (Layer l in m_arrLayers)
        {
            l.Draw();
        }
    }


    /// <summary>
    /// Unlocks a trapdoor with a specified index.
    /// </summary>
    /// <param name="index">Trapdoor index.</param>
    public void Unlock(int index)
    {
        // The door sound plays once, and only if at least one door with that index exists.
        bool foundOne = false;

        foreach (LevelElement le in m_arrElements)
        {
            if (le.Type == "door" && le.Index == index)
            {
                le.Unlock();
                foundOne = true;
            }
        }

        if (foundOne)
        {
            SoundManager.GetInstance().PlaySound("DoorOpening3");
        }
    }

    /// <summary>
    /// Locks a trapdoor with a specified index.
    /// </summary>
    /// <param name="index">Trapdoor index.</param>
    public void Lock(int index)
    {
        // Locking matches doors the same way as Unlock but plays no sound.
        foreach (LevelElement le in m_arrElements)
        {
            if (le.Type == "door" && le.Index == index)
            {
                le.Lock();
            }
        }
    }
}
