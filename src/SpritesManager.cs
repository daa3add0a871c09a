/*
 * Serves sprites by name from one persistent manager, created on first use from the
 * "SpritesManager" prefab in Resources. On Awake it survives scene loads and fills its dictionary
 * from the sprites listed in DebugList.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpritesManager : MonoBehaviour
{
    [SerializeField]
    public string[] SpritesFolders;

    private static SpritesManager _instance;
    [SerializeField]
    protected Dictionary<string, Sprite> Sprites = new Dictionary<string, Sprite>();

    [SerializeField]
    protected List<Sprite> DebugList = new List<Sprite>();

    public static SpritesManager Instance
    {
        get
        {
            // Created lazily. Awake runs during Instantiate, so the dictionary is filled before
            // the instance is returned.
            if( _instance )
                return _instance;

            var go = Resources.Load<GameObject>( "SpritesManager" );
            if( !go )
                throw new System.Exception( "SpritesManager prefab not loaded" );

            GameObject t = (GameObject)Instantiate( go );
            _instance = t.GetComponent<SpritesManager>();

            return _instance;
        }
    }

    public Sprite GetSprite( string spriteName )
    {
        // Unknown names return null, which Sphere.SetSprite treats as keeping the current sprite.
        if( Sprites.ContainsKey( spriteName ) )
        { 
            return Sprites[spriteName];
        }

        return null; 
    }



    protected void Awake()
    {
        DontDestroyOnLoad( gameObject );
        BuildDictionary();
    }


    private void BuildDictionary()
    {
        foreach( Sprite sprite in DebugList )
        {
            // Keys are sprite names, and Dictionary.Add throws on a repeated name.
            Sprites.Add( sprite.name, sprite );
        }
    }

}
