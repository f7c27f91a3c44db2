/*
 * Holds inspector-assigned references to a level's rotation rigidbody and the scene roots its
 * parts live under, exposing each through a read-only property. It can also switch the rigidbody's
 * physics simulation off or back on.
 */
using UnityEngine;

public class LevelTransform : MonoBehaviour
{
    [SerializeField]
    Rigidbody2D _rotationlRigidBody;

    [SerializeField]
    Transform _rotationObjectTr;
    public Rigidbody2D rotationRigidBody
    {
        get { return _rotationlRigidBody; }
    }

    public Transform rotationObjectTr
    {
        get { return _rotationObjectTr; }
    }

    [SerializeField]
    GameObject _translateObject;

    public GameObject translateObject
    {
        get { return _translateObject; }
    }

    [SerializeField]
    Transform _bubblesObjectTr;

    public Transform bubblesObjectTr
    {
        get { return _bubblesObjectTr; }
    }

    [SerializeField]
    GameObject _hangRoot;
    [SerializeField]
    GameObject _effectRoot;
    [SerializeField]
    GameObject _targetObject;
    [SerializeField]
    GameObject _particleRoot;


    public GameObject hangRoot
    {
        get { return _hangRoot; }
    }

    public GameObject effectRoot
    {
        get { return _effectRoot; }
    }

    public GameObject targetObject
    {
        get { return _targetObject; }
    }

    public GameObject particleRoot
    {
        get { return _particleRoot; }
    }

    public void SetupLevelPhysicsBody()
    {
        // Skipped when no rigidbody is assigned; otherwise the body stops simulating and becomes
        // kinematic until EnableCollision turns simulation back on.
        if (rotationRigidBody != null)
        {
            rotationRigidBody.simulated = false;
            rotationRigidBody.isKinematic = true;
        }
    }

    /// <summary>
    /// Reads and writes the body's simulated flag directly, so it expects a rigidbody to be
    /// assigned.
    /// </summary>
    public  bool EnableCollision
    {
        get { return rotationRigidBody.simulated; }
        set
        {
            rotationRigidBody.simulated = value;
        }
    }

}
