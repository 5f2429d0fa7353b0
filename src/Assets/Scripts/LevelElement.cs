using UnityEngine; 

public class LevelElement : MonoBehaviour
{
	
	//Type of Element (Button/Star)
	public string Type;
	
	//Index of Element
	public int Index;
	
	//Polarity of Element
	public Robot.Polarity Polarity;
	
	//Parent Level
	public Level Parent;
	
	// Sprite Renderer
	private SpriteRenderer m_spriteRenderer;
	
	//Element Sprite
	private Sprite m_sprite;
	
	//Alernate Sprite
	private Sprite m_altSprite;
	
	/// <summary>
	/// Initialize the specified Level Element
	/// </summary>
	/// <param name="_parent">Parent Level</param>
	/// <param name="_type">Type of Element</param>
	public void Init( Level _parent, string _type, int layerIndex)
	{
		Type   = _type;
		Parent = _parent;
		
		// layerIndex is zero-based but folders start at 1, so layerIndex 0 loads from
		// "textures/layer1/".
		string path = "textures/layer" + (layerIndex+1) + "/";
		string spritename = Type;
		
		if (Type == "button")
		{
			// Index and Polarity are not set here, so they must be assigned before Init. The
			// pressed sprite has no suffix, and the resting sprite ends in "2".
			m_altSprite = Resources.Load<Sprite>(path + Type + Index + Polarity);	
			
			spritename = Type + Index + Polarity +"2";
		}
		if (Type == "door")
		{
			spritename = Type + Index;
		}
		m_spriteRenderer 		= GetComponent<SpriteRenderer>();
		m_spriteRenderer.sprite = m_sprite = Resources.Load<Sprite>( path + spritename );
		m_spriteRenderer.color  = Color.white;
		if (Type == "laser")
		{
			SpriteRenderer[] spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer spriteRenderer in spriteRenderers)
			{
				if (spriteRenderer.gameObject.name.Contains("pillar"))
				{
					// Pillar sprites come from the shared textures folder, not the layer folder,
					// and depend only on Polarity.
					spriteRenderer.sprite = Resources.Load<Sprite>("textures/laser" + Polarity);
				}
			}
			
		}
		
	}
	
	/// <summary>
	/// Handles the TriggerEnter2D event.
	/// </summary>
	/// <param name="collider">Collider.</param>
	public void OnTriggerEnter2D( Collider2D collider )
	{
		// If Element hit by a Robot
		if( collider != null && collider.gameObject.name.Contains( "Robot" ))
		{
			// Get Robot Object
			Robot robot = collider.gameObject.GetComponent<Robot>();
			
			// If not Robot's Main Collider (Box)
			if( collider != robot.MainCollider )
			{
				// A robot can carry more than one collider. Only its main collider counts, so one
				// robot triggers an element once.
				return;
			}
			
			// If Element is Button and Polarity Matches
			if( Type == "button" && (Polarity == robot.RobotPolarity || Polarity == Robot.Polarity.Any))
			{
				//Change sprite to its alternate
				m_spriteRenderer.sprite = m_altSprite;
				
				//Make Parent Unlock this Element
				Parent.Unlock( Index );
			}
			
			//If Element is a star
			if( Type == "star")
			{
				// The pickup child is destroyed once collected, so later entries find no pickup
				// and a star counts only once.
				SpriteRenderer[] spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
				foreach (SpriteRenderer spriteRenderer in spriteRenderers)
				{
					if (spriteRenderer.gameObject.name.Contains ("pickup"))
					{
						//Increment Level Progress
						Instantiate (SoundManager.GetInstance ().PoofObject, this.transform.position, Quaternion.identity);
						SoundManager.GetInstance().PlaySound("Star2", false);
						Destroy(spriteRenderer.gameObject);
						Level.Stars++;
						// Each star adds 5 to the counter.
						MainLogic.Counter += 5.0f;
					}
				}
				
			}
			
			if (Type == "spikes")
			{
			}
		}
	}
	
	/// <summary>
	/// Handles the TriggerExit2D event.
	/// </summary>
	/// <param name="collider">Collider.</param>
	public void OnTriggerExit2D( Collider2D collider )
	{
		//If Type is Button
		if (Type == "button")
		{
			//Reset Sprite to Original
			m_spriteRenderer.sprite = m_sprite;
			
			//Tell Parent to Lock Element again
			Parent.Lock( Index );
		}
	}
	
	/// <summary>
	/// Unlock this Element (Make its colliders transparent)
	/// </summary>
	public void Unlock()
	{
		//Disable Colliders
		foreach( PolygonCollider2D collider in GetComponents<PolygonCollider2D>() )
		{
			// Every polygon collider is turned off so robots pass through. Lock turns them all
			// back on.
			collider.enabled = false;
		}
		
		//Make Element semi-transparent
		GetComponent<SpriteRenderer>().color = new Color( 1.0f, 1.0f, 1.0f, 0.25f );
	}
	
	/// <summary>
	/// Lock this Element again. Enable its colliders
	/// </summary>
	public void Lock()
	{
		//Enable Colliders
		foreach( PolygonCollider2D collider in GetComponents<PolygonCollider2D>() )
		{
			collider.enabled = true;
		}
		
		//Make Element opaque
		GetComponent<SpriteRenderer>().color = Color.white;
	}
	
}
