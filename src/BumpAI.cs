/*
 * Wanders at random: after 0.5 s, and every 2 s from then on, it moves toward an offset of -5 to 4
 * units on x and z.
 */
using UnityEngine;

public class BumpAI : BaseAI
{
   float MoveDelay = 0.5f;

   void Start()
   {

   }

   void Update ()
   {
      if (!m_bEnabled)
      {
         return;
      }

      if (MoveDelay > 0)
      {
         MoveDelay -= Time.deltaTime;
         if (MoveDelay <= 0)
         {
            GetComponent<Enemy>().MoveToward(GetComponent<Rigidbody>().position +  new Vector3(Random.Range(-5,5), 0, Random.Range(-5,5)));
            MoveDelay = 2.0f;
         }
      }
   }
}
