using UnityEngine;

public class BrainlingBallShader : MonoBehaviour
{
   private float m_fShaderTime;

   void Start()
   {
      // A per-object material copy, so each ball's _Phase animates on its own.
      renderer.material = new Material(renderer.material);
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
