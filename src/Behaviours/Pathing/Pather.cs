/*
 * Moves one PathingObject around the PathNode children of this object in hierarchy order, looping
 * back to the first after the last. Update steps a float position toward the target node and
 * writes it, rounded to whole units, to the transform. The node-reached event picks the next
 * target and any pause at the node just reached. Play and Pause set the speed, and every change is
 * passed on to the actor's facing and movement animation.
 */
using System.Collections.Generic;
using System.Linq;
using Code.Events.EventTypes.Pathing;
using Code.Game.Entities;
using Code.Utils;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

namespace Code.Game.Behaviours.Pathing
{
	public class Pather : JMMonoBehaviour
	{
		public PathingObject PathingObject;
		public float Speed = 10f;
		public List<PathNode> PathNodes = new List<PathNode>();
		public bool StartPathingObjectAtFirstNode;

		private PathNode currentTargetNode;
		private PathNode previousNode;
		private float currentSpeed;
		private Vector3 virtualPathingObjectTransform = Vector3.zero;
		private Vector3 currentDirection = Vector3.zero;
		private float pauseForSecs;
		private BasicActor basicActor;
		private Transform cachedPathingObjectTransform;

		public void Start()
		{
			AddListener<PathingObjectReachedNodeEvent>(OnPathingObjectReachedNode);

			cachedPathingObjectTransform = PathingObject.transform;
			basicActor = PathingObject.GetComponent<BasicActor>();
			PathingObject.ParentPather = this;

			var startPathingTrigger = PathingObject.GetComponentInChildren<StartPathingTrigger>();
			var stopPathingTrigger = PathingObject.GetComponentInChildren<StopPathingTrigger>();
			startPathingTrigger.ParentPather = this;
			stopPathingTrigger.ParentPather = this;

			var childPathNodes = GetComponentsInChildren<PathNode>();
			// The children replace whatever list was set in the inspector, and each node and
			// trigger is pointed back to this pather.
			PathNodes = childPathNodes.ToList();
			foreach (var pathNode in PathNodes)
			{
				pathNode.ParentPather = this;
			}

			if (StartPathingObjectAtFirstNode)
			{
				cachedPathingObjectTransform.position = PathNodes.First().transform.position;
				currentTargetNode = PathNodes.First();
				currentDirection = currentTargetNode.transform.localPosition - cachedPathingObjectTransform.localPosition;
			}
			else
			{
				currentTargetNode = PathNodes.First();
				currentDirection = currentTargetNode.transform.localPosition - cachedPathingObjectTransform.localPosition;
			}

			currentSpeed = Speed;
			// The unrounded position is kept separately so small per-frame steps accumulate
			// instead of being lost to rounding.
			virtualPathingObjectTransform = cachedPathingObjectTransform.localPosition;
			updateBasicActor(true);
		}

		public void Update()
		{
			if (pauseForSecs > 0f)
			{
				pauseForSecs -= Time.deltaTime;

				if (basicActor != null)
				{
					basicActor.IsMoving = false;
				}

				return;
			}

			// At the default Speed of 10 and 60 frames per second the object advances about 0.17
			// units per frame; after Pause the speed is 0 and it stays put.
			var speed = currentSpeed * Time.deltaTime;

			virtualPathingObjectTransform = Vector3.MoveTowards(virtualPathingObjectTransform, currentTargetNode.transform.localPosition, speed);

			cachedPathingObjectTransform.localPosition = new Vector3(Mathf.Round(virtualPathingObjectTransform.x), Mathf.Round(virtualPathingObjectTransform.y), Mathf.Round(virtualPathingObjectTransform.z));

			if (basicActor != null && currentSpeed > 0f)
			{
				updateBasicActor(true);
			}
		}

		public void OnPathingObjectReachedNode(PathingObjectReachedNodeEvent pathingObjectReachedNodeEvent)
		{
			if (pathingObjectReachedNodeEvent.PathingObject == PathingObject)
			{
				// The pause and the facing come from the node that was being targeted, and the
				// reported node is used only before any target exists. The next target follows the
				// reported node.
				previousNode = currentTargetNode == null ? pathingObjectReachedNodeEvent.PathNode : currentTargetNode;
				pauseForSecs = previousNode == null ? 0f : previousNode.PauseForSecs;

				currentTargetNode = findNextPathNode(pathingObjectReachedNodeEvent.PathNode);

				if (previousNode != null)
				{
					currentDirection = currentTargetNode.transform.localPosition - previousNode.transform.localPosition;
				}

				if (pauseForSecs > 0f)
				{
					updateBasicActor(false);
					return;
				}

				updateBasicActor(true);
			}
		}

		public void Play()
		{
			currentSpeed = Speed;
			updateBasicActor(true);
		}

		public void Pause()
		{
			currentSpeed = 0f;
			updateBasicActor(false);
		}

		private void updateBasicActor(bool isMoving = false)
		{
			if (basicActor == null) return;

			basicActor.MovementDirection = new Vector2(currentDirection.x, currentDirection.z);
			basicActor.UpdateFacingDirection();
			basicActor.IsMoving = isMoving;
			basicActor.SetMoveAnimation();
		}

		private PathNode findNextPathNode(PathNode currentPathNode)
		{
			var index = PathNodes.IndexOf(currentPathNode);
			// Wraps to the start: with three nodes, index 2 goes to 0. A node not in the list
			// gives index -1 and so also goes to 0.
			var nextIndex = index + 1 >= PathNodes.Count ? 0 : index + 1;
			return PathNodes[nextIndex];
		}
	}
}
