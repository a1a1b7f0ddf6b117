/*
 * A trigger zone whose inspector flags choose what happens to objects touching it, told apart by
 * layers 8, 9 and 12. On entry, layer-8 objects (expected to carry Spell) may get a miss check and
 * are removed; layer-9 monsters are removed; layer-12 monsters are made mortal. While objects
 * overlap, monsters on either monster layer are pushed sideways away from the zone's x.
 */
using UnityEngine;
using UnityEngine.Serialization;
namespace Assets.Scripts
{
    public class Borders : MonoBehaviour
    {
        /// <summary>
        /// FormerlySerializedAs keeps values saved under the old field names.
        /// </summary>
        [FormerlySerializedAs("Remove_projectile_spells_from_game")] public bool RemoveProjectileSpellsFromGame;
        [FormerlySerializedAs("Remove_all_spells_from_game")] public bool RemoveAllSpellsFromGame;
        [FormerlySerializedAs("Remove_monsters_from_game")] public bool RemoveMonstersFromGame;
        [FormerlySerializedAs("Collide_monsters")] public bool CollideMonsters;
        [FormerlySerializedAs("Dispell")] public bool Dispell;

        private const float CollideMonstersSpeed = 1.25f;

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.layer == 8)
            {
                // && binds tighter than ||, so this reads as (projectile removal and the spell is
                // a projectile) or remove all spells.
                if (RemoveProjectileSpellsFromGame && other.gameObject.GetComponent<Spell>().Projectile || RemoveAllSpellsFromGame)
                {
                    // The miss check runs only while Main.ObjectiveSpellMissed is false, and
                    // always before removal.
                    if (!Main.ObjectiveSpellMissed)
                    {
                        other.gameObject.GetComponent<Spell>().CheckForMiss();
                    }
                    other.gameObject.GetComponent<Spell>().RemoveFromGame();
                }
            }
            if (RemoveMonstersFromGame && other.gameObject.layer == 9)
                other.gameObject.GetComponent<Monster>().RemoveFromGame();

            if (Dispell && other.gameObject.layer == 12)
                other.gameObject.GetComponent<Monster>().MakeMortal();
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (!CollideMonsters) return;
            if (other.gameObject.layer == 9 || other.gameObject.layer == 12)
            {
                // The sign of the x difference pushes the monster away at 1.25 units per second,
                // about 0.021 per frame at 60 fps; Mathf.Sign(0) is 1, so a monster at the same x
                // moves right.
                other.transform.position += new Vector3(
                    Mathf.Sign(other.transform.position.x - transform.position.x)*
                    CollideMonstersSpeed*Time.deltaTime, 0, 0);
            }
        }
    }
}
