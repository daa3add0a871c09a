/*
 * Drives one computer-controlled player. About every UpdateInterval seconds, Update picks a mode
 * from the strategy and the board, then runs the matching Update_ method, which gives orders to
 * the player's points. Board queries go through GameMaster.Instance, which filters spheres by
 * their spawner's Owner against UserID, and the arrays are rebuilt on each call. Update tests
 * Defence, KeepUpgrade and Attack in that order with separate ifs. So a switch to Attack made
 * earlier in a tick still runs Update_Attack in the same tick, while a switch back to KeepUpgrade
 * waits for the next tick. CheckDefence writes attackedSphere and Update_Defence reads it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is a implementation of AI for Aspiril.
/// This class must be attached to object that describes hover of the AI's player.
/// </summary>
public class AI : MonoBehaviour
{
    /// <summary>
    /// User ID(1-n;n>=1)
    /// </summary>
    public int UserID;
    /// <summary>
    /// AI strategy.
    /// </summary>
    public AIStrategy Strategy;
    /// <summary>
    /// Current mode of AI.
    /// </summary>
    public AIMode Mode;
    /// <summary>
    /// Interval between updates.
    /// </summary>
    [HideInInspector]
    public float UpdateInterval = .5f;

    private Sphere attackedSphere = null;
    private float UpdateTime = 0f;
    /// <summary>
    /// Tolerance used when picking a target in Update_Attack: an enemy replaces the current pick
    /// when it is under five times the current distance.
    /// </summary>
    private float ChooseCoeff = 5f;

    void Start() {
        // Outside level1, each of this player's spheres gets a RandomMover, reusing one if it is
        // already attached.
        if (Application.loadedLevelName!="level1")
            InitRandomMove();
        if (Strategy!=AIStrategy.Rush) Mode = AIMode.KeepUpgrade;
        else Mode = AIMode.Attack;
    }

    void InitRandomMove() {
        foreach (Sphere s in GetSpheres()) {
            RandomMover mover = s.GetComponent<RandomMover>() ?? s.gameObject.AddComponent<RandomMover>();

            mover.Mover = s;
            mover.SetBounds();
        }
    }

    void Update() {
        // The frame that reaches UpdateInterval only adds time, so decisions run on the next
        // frame, roughly every 0.5 s plus one frame.
        if (UpdateTime >= UpdateInterval) {
            UpdateTime = 0f;
        } else {
            UpdateTime += Time.deltaTime;
            return;
        }

        Sphere[] spheres = GetSpheres();

        // With no spheres left this player is out, and deactivating the object stops further
        // Update calls.
        if (spheres.Length == 0) {
            gameObject.SetActive(false);
            Mode = AIMode.None;
            return;
        }

        if (Strategy==AIStrategy.Rush) {
            Mode = AIMode.Attack;
            Update_Attack();
            return;
        }

        // A Defensive player keeps upgrading while any sphere is below level 3 and skips the
        // threat check.
        if (Strategy == AIStrategy.Defensive && UpdatePosible()) {
            Mode = AIMode.KeepUpgrade;
            Update_KeepUpgrade();
            return;
        }

        if (CheckDefence())
            Mode = AIMode.Defence;
        else if (Mode == AIMode.Defence)
            Mode = (Strategy == AIStrategy.Defensive) ? AIMode.KeepUpgrade : AIMode.Attack;

        if (Mode == AIMode.Defence)
            Update_Defence();
        if (Mode == AIMode.KeepUpgrade)
            Update_KeepUpgrade();
        if (Mode == AIMode.Attack)
            Update_Attack();
    }

    /*
     * Check if AI sphere under the attack.
     * Stores the attacked sphere in attackedSphere, or null if none is attacked.
     */
    private bool CheckDefence() {
        Sphere[] spheres = GetSpheres();
        Sphere[] enemies = GetEnemySpheres();

        foreach (Sphere s in enemies) {
            foreach (Point ep in s.GetPoints()) {
                foreach (Sphere ss in spheres) {
                    // An enemy point is a threat once it is within 1.5 orbit radii of one of our
                    // spheres. The first match, checked enemy by enemy, then point by point, then
                    // sphere by sphere, becomes attackedSphere.
                    float distance = ss.OrbitDistance*1.5f;
                    if (Vector3.Distance(ss.transform.position, ep.transform.position) < distance) { // Ready to kill?
                        attackedSphere = ss;
                        return true;
                    }
                }
            }
        }
        attackedSphere = null;
        return false;
    }

    private Sphere[] GetSpheres() {
        return GameMaster.Instance.SpheresByID(delegate(int id) {
            return id == UserID;
        });
    }

    private Sphere[] GetEnemySpheres() {
        return GameMaster.Instance.SpheresByID(delegate(int id) {
            return id != UserID;
        });
    }

    /// <summary>
    /// Returns every sphere that shares the lowest Hp, in input order; an empty input gives an
    /// empty array.
    /// </summary>
    private static Sphere[] GetMinHealthSpheres(Sphere[] spheres) {
        int min = int.MaxValue;

        foreach (Sphere s in spheres)
            min = System.Math.Min(min, s.Hp);

        List<Sphere> list = new List<Sphere>();

        foreach (Sphere s in spheres)
            if (s.Hp == min)
                list.Add(s);

        return list.ToArray();
    }

    /// <summary>
    /// Collects every registered point owned by this player, whichever sphere it orbits.
    /// </summary>
    private Point[] GetPoints() {
        List<Point> pList = new List<Point>();

        foreach (Point point in GameMaster.Instance.Points)
            if (point.Owner == UserID)
                pList.Add(point);

        return pList.ToArray();
    }

    private bool UpdatePosible() {
        bool update_posible = false;
        Sphere[] spheres = GetSpheres();

        foreach (Sphere s in spheres)
            if (s.Level < 3)
                update_posible = true;

        return update_posible;
    }

    /// <summary>
    /// Acts only on the first sphere below level 3, and only while it is at rest. All of the AI's
    /// orbiting points then upgrade it. With none below level 3 it switches to Attack.
    /// </summary>
    private void Update_KeepUpgrade() {
        bool upd_posible = false;
        Sphere[] spheres = GetSpheres();

        bool atk_posible = false;
        foreach (Sphere s in spheres) {
            if (s.Level >= 2) {
                atk_posible = true;
                break;
            }
        }
        // An Offensive player stops upgrading as soon as any sphere reaches level 2.
        if (Strategy == AIStrategy.Offensive && atk_posible) {
            Mode = AIMode.Attack;
            return;
        }

        foreach (Sphere sphere in spheres) {
            if (sphere.Level >= 3)
                continue;

            Point[] points = GetPoints();

            if (sphere.sizeMode == SizeMode.None) {
                foreach (Point point in points)
                    if (point.Mode == PointMode.KeepOrbit)
                        point.UpgradeSphere(sphere);
            }

            // A sphere that is still changing size keeps upd_posible true, so the tick is spent
            // waiting instead of switching to Attack.
            upd_posible = true;
            break;
        }

        if (!upd_posible) {
            Mode = AIMode.Attack;
        }
    }

    private void Update_Defence() {
        Sphere[] spheres = GetSpheres();

        foreach (Sphere sphere in spheres) {
            Point[] points = sphere.GetPoints();

            // CheckDefence runs again for each sphere and refreshes attackedSphere, and that
            // sphere's KeepOrbit points are moved to orbit it.
            if (CheckDefence()) {
                foreach (Point point in points) {
                    if (point.Mode == PointMode.KeepOrbit)
                        point.ChangeOrbit(attackedSphere);
                }
            } else {
                Mode = (Strategy == AIStrategy.Defensive) ? AIMode.Defence : AIMode.Attack;
                return;
            }
        }
    }

    private void Update_Attack() {
        Sphere[] spheres = GetSpheres();

        bool atk_posible = false;
        foreach (Sphere s in spheres) {
            if (s.Level >= 2) {
                atk_posible = true;
                break;
            }
        }
        if (Strategy == AIStrategy.Defensive || (Strategy == AIStrategy.Offensive && spheres.Length>0 && !atk_posible)) {
            if (UpdatePosible()) {
                Mode = AIMode.KeepUpgrade;
                return;
            }
        }

        Sphere[] enemies = GetEnemySpheres();

        if (spheres.Length <= 0)
            return;

        // chosenOne is the sphere with the most points; on a tie the earlier sphere is kept.
        Sphere chosenOne = spheres[0];
        foreach (Sphere s in spheres) {
            if (s.GetPoints().Length > chosenOne.GetPoints().Length) {
                chosenOne = s;
            }
        }

        // A Defensive player attacks only once its strongest sphere holds as many points as its
        // spawner's MaxPoints.
        if (Strategy == AIStrategy.Defensive && chosenOne.GetPoints().Length < chosenOne.spawner.MaxPoints) {
            Mode = AIMode.KeepUpgrade;
            return;
        }

        if (enemies.Length <= 0) {
            return;
        }

        float[] distances = new float[enemies.Length];
        Vector3 chosenPos = chosenOne.transform.position;
        float dist = float.MaxValue;

        List<Sphere> equal = new List<Sphere>();
        Sphere target = enemies[0];

        for (int i = 0; i < enemies.Length; ++i) {
            Sphere s = enemies[i];
            float ddist = Vector3.Distance(chosenPos, s.transform.position);

            distances[i] = ddist;

            // The first enemy always passes, because float.MaxValue * 5 overflows to infinity.
            // After that, dist follows any enemy under five times the current value, so it can
            // grow as well as shrink: distances 8, 10, 40 set dist to 8, then 10, then 40.
            if (ddist < dist*ChooseCoeff) {
                dist = ddist;
                target = s;
            }

            // A neutral sphere (owner 0) replaces a player-owned target even when it is farther
            // away.
            if (s.spawner.Owner != 0)
                continue;

            if (target.spawner.Owner == 0) {
                if (ddist < dist*ChooseCoeff) {
                    dist = ddist;
                    target = s;
                }
            } else {
                target = s;
            }

        }

        // dist always ends equal to some enemy's distance, so equal holds at least that enemy.
        // With 8, 10, 40 all three qualify and the lowest-Hp one is attacked; the order 10, 40, 8
        // ends with dist 8 and only that enemy.
        for (int i = 0; i < enemies.Length; ++i) {
            if (distances[i] <= dist)
                equal.Add(enemies[i]);
        }

        if (equal.Count > 0)
            target = GetMinHealthSpheres(equal.ToArray())[0];

        // Only points resting in orbit are launched; points busy with other orders keep them.
        foreach (Point point in chosenOne.GetPoints()) {
            if (point.Mode == PointMode.KeepOrbit)
                point.Attack(target);
        }
    }
}
