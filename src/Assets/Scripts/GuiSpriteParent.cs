/*
 * Computes the cumulative position and collider values for a nested GUI sprite by adding its own
 * serialized values to those of its ancestors. Each getter takes this object's field and, if the
 * direct parent transform also has this component, adds the parent's result for the same getter,
 * so the sum climbs the hierarchy recursively. The chain ends at the first ancestor without the
 * component, even if objects further up have one. The getters rely on the cached transform, so
 * they must only be called once Awake has run on this object and on every ancestor in the chain.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts
{
	public class GuiSpriteParent : MonoBehaviour
	{
		/// <summary>
		/// These are per-object offsets. The getters never return them alone; they return each one
		/// plus the matching ancestor totals.
		/// </summary>
		[FormerlySerializedAs("X_by_width")]
		public float XByWidth;
		[FormerlySerializedAs("X_by_height")]
		public float XByHeight;

		[FormerlySerializedAs("Y_by_width")]
		public float YByWidth;
		[FormerlySerializedAs("Y_by_height")]
		public float YByHeight;

		/// <summary>
		/// The collider values are kept apart from the sprite offsets and are summed up the
		/// hierarchy in the same way.
		/// </summary>
		[FormerlySerializedAs("Collider_x_by_width")]
		public float ColliderXByWidth;
		[FormerlySerializedAs("Collider_x_by_height")]
		public float ColliderXByHeight;

		[FormerlySerializedAs("Collider_y_by_width")]
		public float ColliderYByWidth;
		[FormerlySerializedAs("Collider_y_by_height")]
		public float ColliderYByHeight;

		/// <summary>
		/// This is set in Awake. Until then it is null, and every getter would throw when it reads
		/// its parent.
		/// </summary>
		Transform _transform;

		void Awake()
		{
			_transform = transform;
		}

		public float GetXByWidth()
		{
			float xByWidth = XByWidth;
			// For example, if this object has XByWidth 0.1 and its parent has 0.2, and the
			// grandparent has no GuiSpriteParent, the result is 0.3.
			if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
			{
				xByWidth += _transform.parent.GetComponent<GuiSpriteParent>().GetXByWidth();
			}
			return xByWidth;
		}

		public float GetYByWidth()
		{
			float yByWidth = YByWidth;
			if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
			{
				yByWidth += _transform.parent.GetComponent<GuiSpriteParent>().GetYByWidth();
			}
			return yByWidth;
		}

		public float GetXByHeight()
		{
			float xByHeight = XByHeight;
			if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
			{
				xByHeight += _transform.parent.GetComponent<GuiSpriteParent>().GetXByHeight();
			}
			return xByHeight;
		}

		public float GetYByHeight()
		{
			float yByHeight = YByHeight;
			if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
			{
				yByHeight += _transform.parent.GetComponent<GuiSpriteParent>().GetYByHeight();
			}
			return yByHeight;
		}

		public float GetColliderXByWidth()
		{
			float xByWidth = ColliderXByWidth;
			if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
			{
				xByWidth += _transform.parent.GetComponent<GuiSpriteParent>().GetColliderXByWidth();
			}
			return xByWidth;
		}

		public float GetColliderYByWidth()
		{
			float yByWidth = ColliderYByWidth;
			if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
			{
				yByWidth += _transform.parent.GetComponent<GuiSpriteParent>().GetColliderYByWidth();
			}
			return yByWidth;
		}

		public float GetColliderXByHeight()
		{
			float xByHeight = ColliderXByHeight;
			if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
			{
				xByHeight += _transform.parent.GetComponent<GuiSpriteParent>().GetColliderXByHeight();
			}
			return xByHeight;
		}

		public float GetColliderYByHeight()
		{
			float yByHeight = ColliderYByHeight;
			if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
			{
				yByHeight += _transform.parent.GetComponent<GuiSpriteParent>().GetColliderYByHeight();
			}
			return yByHeight;
		}
	}

}
