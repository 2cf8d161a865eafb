using UnityEngine;

public class BrainlingBallShader : MonoBehaviour
{
   private float m_fShaderTime;

   void Start()
   {
      // A per-object material copy, so each ball's _Phase animates on its own; it goes with the
      // ball.
      renderer.material = new Material(renderer.sharedMaterial);
   }

   void OnDestroy()
   {
      Destroy(renderer.sharedMaterial);
   }

   void Update()
   {
      UpdateJiggle();
   }

   void UpdateJiggle()
   {
      m_fShaderTime += Time.deltaTime;
      if (m_fShaderTime > 1.0f)
      {
         // Keeps the phase between 0 and 1, so it cycles once per second.
         m_fShaderTime -= Mathf.Floor(m_fShaderTime);
      }
      renderer.material.SetFloat("_Phase", m_fShaderTime);
   }
}
