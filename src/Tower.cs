/*
 * A turret that stores a ResourceType for each resource hitting it and destroys that object. Each
 * frame it faces the nearest living enemy. Every reloadTime seconds it spends one stored resource
 * to launch a new testObjectToFire toward that enemy.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tower : MonoBehaviour {
    public List<ResourceType> resources;
    public float firingSpeed = 3f, reloadTime = 1f, cooldown;
    /// <summary>
    /// Filled only in Awake, so only enemies present then can be targeted.
    /// </summary>
    public Enemy[] trackedEnemies;
    public Enemy targetEnemy;
    public Transform firingPoint;
    public GameObject testObjectToFire;

    void Awake() {
        resources = new List<ResourceType>();
        trackedEnemies = GameObject.FindObjectsOfType<Enemy>();
    }

    void OnCollisionEnter(Collision c) {
        Resource r = c.gameObject.GetComponent<Resource>();
        if(null != r) {
            resources.Add(r.type);
            Destroy(r.gameObject);
        }
    }

    void Update() {
        if (null != targetEnemy && !targetEnemy.isAlive) { targetEnemy = null; }
        if (null == targetEnemy) { SelectTarget(); }

        if (null != targetEnemy) {
            FacePosition(targetEnemy.transform.position);
        }

        cooldown -= Time.deltaTime;
        // Adding reloadTime rather than resetting keeps any overshoot. The timer restarts even
        // when Fire launches nothing.
        if (cooldown <= 0f) {
            Fire();
            cooldown += reloadTime;
        }
    }

    void FacePosition(Vector3 pos) {
        Vector3 target = new Vector3(pos.x, transform.position.y, pos.z);
        transform.rotation = Quaternion.LookRotation((target - transform.position).normalized);
    }

    void SelectTarget() {
        float distance = Mathf.Infinity;
        for (int i = 0; i < trackedEnemies.Length; i++) {
            Enemy e = trackedEnemies[i];
            if (!e.isAlive) { continue; }
            // Squared distance ranks targets the same way as true distance without a square root.
            float d = (e.transform.position - transform.position).sqrMagnitude;
            if (d < distance) {
                distance = d;
                targetEnemy = e;
            }
        }
    }

    void Fire() {
        if (null == targetEnemy) { return; }

        GameObject target = NextAmmo();
        if (null == target) { return; }
            
        Vector3 p = targetEnemy.transform.position;

        // Scale up firing point based on distance from target
        p += Vector3.up * ((p - transform.position).magnitude * 0.015f);

        Vector3 dir = (p - transform.position).normalized;
        target.GetComponent<Rigidbody>().AddForce(
            dir * firingSpeed, ForceMode.Impulse
        );        
    }

    GameObject NextAmmo() {
        if (resources.Count == 0) { return null; }

        // Removes the oldest stored resource. Its type does not change what is fired.
        resources.RemoveAt(0);
        return Instantiate(testObjectToFire, firingPoint.position, Quaternion.identity);
    }
}
