/*
 * Runs the level. It registers itself as the shared Instance, collects Sphere-tagged objects,
 * keeps the list of points that other scripts add and remove, and moves all of them from one
 * coroutine. CheckStatus decides the outcome from sphere owners, with owner 1 as the human player
 * and 0 as neutral. After the end, Update zooms out and plays a sequence lasting WinTime seconds:
 * the scene changes once halfway, then the menu loads after a win or the level reloads after a
 * loss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameMaster : MonoBehaviour {

    public static GameMaster Instance = null;

    public bool CustomEnd = false;
    public float TimeScale;
    private bool IsEnd = false;
    private bool IsWin = false;
    private bool halfwin = false;
    private float winTimer = 0;
    public float WinTime;

    public Sphere[] Spheres;
    public BetterList<Point> Points;

    public static int TotalPoints = 0;

    public TouchInterface tInterface;

    void Awake() {
        // Set in Awake so that other scripts' Start methods can already reach Instance.
        GameMaster.Instance = this;
    }

	// Use this for initialization
    void Start() {
        Time.timeScale = TimeScale;
        // The list starts empty for each level; points join it through AddPoint.
        Points = new BetterList<Point>();
        LoadSpheres();

        if (Application.loadedLevelName != "menu")
            SoundPlayer.Instance.Play("startLevel");

        StartCoroutine(MoveRoutined());
    }

    public delegate bool SphereSelector(int ownerId);
    
    /// <summary>
    /// The selector receives each sphere's spawner Owner, and a new array is built on every call.
    /// </summary>
    public Sphere[] SpheresByID(SphereSelector selector) {
        List<Sphere> list = new List<Sphere>();

        foreach (Sphere s in Spheres) {
            if (selector(s.spawner.Owner))
                list.Add(s);
        }

        return list.ToArray();
    }

    public Sphere[] SpheresExceptID(int id) {
        List<Sphere> list = new List<Sphere>();

        foreach (Sphere s in Spheres)
            if (s.spawner.Owner != id)
                list.Add(s);

        return list.ToArray();
    }

    public void LoadSpheres() {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("Sphere");
        Spheres = new Sphere[objs.Length];

        for (int i = 0; i < objs.Length; i++) {
            GameObject obj = objs[i];
            Sphere s = obj.GetComponent<Sphere>();
            Spheres[i] = s;
        }
    }
    
    [SerializeField]
    public int MaxPointsAtScene = 400;
    /// <summary>
    /// Counts this owner's registered points; with the default 400, an owner holding 400 points has
    /// reached the limit.
    /// </summary>
    public bool IsLimitReached(int owner) {
        int pNums = 0;
        foreach (Point p in Points)
            if (p.Owner == owner)
                pNums++;

        return pNums >= MaxPointsAtScene;
    }

    public void CheckStatus() {
        if (CustomEnd)
            return;
        if (!IsEnd) {
            bool playerHasSphere = false;
            // win stays true unless some sphere belongs to a non-neutral owner other than the
            // player.
            bool win = true;

            foreach (Sphere s in Spheres) {
                if (s != null) {
                    if (s.spawner.Owner == 1)
                        playerHasSphere = true;
                    else if (s.spawner.Owner != 0)
                        win = false;
                }
            }

            if(win)
                StartWin();
            if (!playerHasSphere)
                StartLoose();
        }
    }

    public float MaxObjectsPerFrame = 300f;

    public void StartWin() {
        SoundPlayer.Instance.Play("win");
        // Marks the level as completed in PlayerPrefs, keyed by its scene name.
        PlayerPrefs.SetInt(Application.loadedLevelName, 1);
        PlayerPrefs.Save();
        IsEnd = true;
        IsWin = true;

        GameObject[] points = GameObject.FindGameObjectsWithTag("Point");
        GameObject[] spheres = GameObject.FindGameObjectsWithTag("Sphere");

        foreach (GameObject point in points) {
            Expander ex = point.AddComponent<Expander>();
            ex.EndSize = 1.75f;
            ex.Speed = 1 / WinTime;
            ex.Init();
        }
        foreach (GameObject sphere in spheres) {
            Expander ex= sphere.AddComponent<Expander>();
            // Spheres target .8/.64 = 1.25 and points 1.75, each at a speed of 1/WinTime.
            ex.EndSize = .8f / .64f;
            ex.Speed = 1/WinTime;
            ex.Init();
        }
    }

    private void HalfWin() {
        halfwin = true;
        GameObject[] points = GameObject.FindGameObjectsWithTag("Point");
        GameObject[] spheres = GameObject.FindGameObjectsWithTag("Sphere");

        foreach (GameObject point in points) {
            Expander ex = point.AddComponent<Expander>();
            ex.EndSize = 1f/1.75f;
            ex.Speed = 1 / WinTime;
            ex.Init();
        }
        foreach (GameObject sphere in spheres) {
            Expander ex = sphere.AddComponent<Expander>();
            ex.EndSize = .8f;
            ex.Speed = 1 / WinTime;
            ex.Init();
        }
    }

    private void HalfLoose() {
        halfwin = true;
        
        SpriteRenderer[] sprs = GameObject.FindObjectsOfType<SpriteRenderer>();

        foreach (SpriteRenderer spr in sprs)
            spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, spr.color.a * .75f);

    }

    public void StartLoose() {
        SoundPlayer.Instance.Play("loose");

        IsEnd = true;
        IsWin = false;

        SpriteRenderer[] sprs = GameObject.FindObjectsOfType<SpriteRenderer>();

        // After HalfLoose's .75, renderers present at both steps end at .5 × .75 = .375 of their
        // original alpha.
        foreach (SpriteRenderer spr in sprs)
            spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, spr.color.a * .5f);
    }

    public void RemovePoint(Point p) {
        if(Points.Contains(p)) {
            Points.Remove(p);
        }
    }

    public void AddPoint(Point p) {
        if (p != null)
            Points.Add(p);
    }

	void Update () {
        if (IsEnd) {
            // halfwin lets each halfway step run only once; past WinTime the menu loads after a
            // win, or the current level reloads after a loss.
            tInterface.ZoomOut(1f);

            if (IsWin) {
                winTimer += Time.deltaTime;
                if (winTimer > WinTime)
                    Application.LoadLevel("menu");
                else if (winTimer > WinTime / 2 && !halfwin)
                    HalfWin();
            } else {
                winTimer += Time.deltaTime;
                if (winTimer > WinTime)
                    Application.LoadLevel(Application.loadedLevel);
                else if (winTimer > WinTime / 2 && !halfwin)
                    HalfLoose();
            }
        }
	}

    public float CycleTime = 0;
    public int Cycles = 0;

    protected IEnumerator MoveRoutined() {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        while (true) {
            CycleTime = Time.deltaTime;
            float processedCounter = 0f;
            Cycles = 0;

            MoveSpheres();

            if (Points != null && Points.size > 0) {
                // Points are copied first, so a Move that adds or removes points does not change
                // the list being iterated.
                _pointsSnapshot.Clear();
                foreach (Point point in Points)
                    _pointsSnapshot.Add(point);

                TotalPoints = Points.size;

                foreach (Point point in _pointsSnapshot) {
                    // Points that are not moving or are already dead are skipped and do not count
                    // toward the per-frame budget.
                    if (!point.OnMove || point.Mode == PointMode.Dead)
                        continue;

                    point.Move();

                    processedCounter++;
                    // After more than MaxObjectsPerFrame moved points, the pass continues next
                    // frame, and spheres move again there so they still move every frame. With 700
                    // moving points and the default 300, the pass yields after 301 and 602 points
                    // and ends with Cycles at 3, while CycleTime sums the frames spent.
                    if(processedCounter > MaxObjectsPerFrame) {
                        Cycles++;

                        yield return wait;

                        MoveSpheres();

                        processedCounter = 0f;
                        CycleTime += Time.deltaTime;
                    }
                }
            }

            Cycles++;

            yield return wait;
        }
        
    }

    private void MoveSpheres() {
        foreach(Sphere sphere in Spheres) {
            sphere.Move();
        }
    }

    private readonly BetterList<Point> _pointsSnapshot = new BetterList<Point>();
}
