/*
 * Holds an avatar's spawn positions, dragon fire effect and team colour; SetTeamColour stores a
 * colour and marks it as set, and KillMe destroys the whole avatar object.
 */
using UnityEngine;

public class AvatarCustomiser : MonoBehaviour
{
    [SerializeField]
    private GameObject body;

    public Vector3 LocalSpawn = new Vector3(-0.03f, -12.69f, -0.56f);
    public Vector3 MenuSpawn = Vector3.zero;

    public DragonFire Fire;

    private Material myMaterial;

    private Color teamColour;
    private bool teamColourSet;

    private Hat myHat;

    private Color woolColour;
    
    private void Awake()
    {        
      
    }

    // Update is called once per frame
    void Update()
    {        

    }   

    public void SetTeamColour(Color colour)
    {        
        teamColour = colour;
        // The flag tells a chosen colour apart from the field's default.
        teamColourSet = true;        
    }

    public void KillMe()
    {
        Destroy(gameObject);
    }
}
