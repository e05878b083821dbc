/*
 * Component that holds a box collider reference assigned in the inspector.
 */
using Code.Utils;
using UnityEngine;

namespace Code.Game.Pickle {
	public class PickleCollider : MonoBehaviour {

		public BoxCollider BoxCollider;
	}
}
