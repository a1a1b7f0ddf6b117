/*
 * A creature entering the wall trigger (layer 9) damages the wall by its attack damage at its
 * root's x position and is then killed.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class Wall : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.layer == 9)  // creature
            {
                // это чтобы монстр не отпрыгивал от стены
                Player.DamageWall(other.GetComponent<Monster>().AttackDamage, other.transform.root.position.x);
                other.GetComponent<Monster>().Kill(false);
            }
        }
    }
}
