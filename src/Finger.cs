using UnityEngine;
/// <summary>
/// Plain record of one touch. The empty constructor leaves numbers at zero and references null, so
/// the caller must fill every field.
/// </summary>
public class Finger
{
    public int fingerIndex;//sac où est le doigt
    public int touchCount;//combien ça touche en même temps
    public Vector2 startPosition;// position de départ
    public Vector2 complexStartPosition;//position de départ complex
    public Vector2 position;
    public Vector2 deltaPosition;
    public Vector2 oldPosition;
    public int tapCount;//retourne le nb de fois que le doigt est en contact avec l'écran
    public float deltaTime;
    public TouchPhase phase;//la phase du doigt sur l'écran
    public EasyTouch.GestureType gesture;//type de geste en cours
    public GameObject pickedObject;//objet actif
    public Camera pickedCamera;//camera active
    public bool isGuiCamera;//est ce active la gui camera
    public Finger()
    {
    }
}
