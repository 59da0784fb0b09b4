/*
 * Spins a Rigidbody wheel about its local X axis while the up or down arrow is held. Each frame it
 * writes a scaled, clamped copy of that spin to _MotionAmount on an optional renderer's material.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;
    
    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
    
    Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Lifts the Rigidbody's angular speed cap to 100 radians per second, the same figure the
        // spin is divided by below.
        m_Rigidbody.maxAngularVelocity = 100f;
    }
    
    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0F, 0F), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0F, 0F), ForceMode.Acceleration);
        
        // The sign is flipped so up-arrow torque, which is negative X, gives a positive amount.
        // For example, -20 rad/s gives 0.2, and anything past ±25 rad/s clamps to ±0.25.
        var amount = -m_Rigidbody.angularVelocity.x / 100f;
        
        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(amount, -0.25f, 0.25f));
    }
}
