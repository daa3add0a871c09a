/*
 * Spawns one sprite from Prefab as a child, then each frame spins it, grows it and fades its alpha
 * in during the first half of MaxLifeTime and out during the second, destroying its own object
 * once MaxLifeTime is reached. Start picks a random spin direction and must run MakeObject before
 * Update first touches BackRenderer.
 */
using UnityEngine;

public class BackgroundElementScript : MonoBehaviour
{
  public GameObject Prefab;
  public float RotateSpeed = 1;
  public float ExpansionSpeed = 1;
  public float DisolateSpeed = 1;
  public float SpawnTime = 2;
  public float MaxLifeTime = 3;

  private bool spawned;
  private float lifeTime;
  private SpriteRenderer BackRenderer;

  private void Start()
  {
    if (Random.value > 0.5f)
    {
      RotateSpeed = -RotateSpeed;
    }
    MakeObject();
  }

  private void Update()
  {
    BackgroundStep();
  }

  private void BackgroundStep()
  {
    lifeTime += Time.deltaTime;
    BackRenderer.transform.Rotate(Vector3.forward, RotateSpeed*Time.deltaTime);
    float size = ExpansionSpeed*Time.deltaTime;
    BackRenderer.transform.localScale += new Vector3(size, size);
    float addAlpha = DisolateSpeed*Time.deltaTime;
    float nowA = BackRenderer.color.a;
    // The fade switches at MaxLifeTime/2; with MaxLifeTime 3 and DisolateSpeed 1, alpha climbs for
    // 1.5 seconds and then falls by 1 per second.
    if(lifeTime < MaxLifeTime/2f)
    {
      nowA += addAlpha;
    }
    else
    {
      nowA -= addAlpha;
    }
    BackRenderer.color = new Color(1, 1, 1, nowA);
    if(lifeTime >= MaxLifeTime)
    {
      Destroy(gameObject);
    }
  }

  private void MakeObject()
  {
    var newObj = Instantiate(Prefab, transform.position, Quaternion.identity) as GameObject;    
    newObj.transform.parent = transform;
    newObj.transform.localScale = Vector3.one;
    BackRenderer = newObj.GetComponent<SpriteRenderer>();
    // Starting fully transparent lets the fade-in begin from zero.
    BackRenderer.color = new Color(1, 1, 1, 0);
  }
}
