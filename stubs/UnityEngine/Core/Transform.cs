// Stand-in for the Unity engine's UnityEngine.Transform and RectTransform (the engine can't be had
// here): the object tree with real position, rotation and scale math. Every GameObject's transform
// is a RectTransform, so the casts that UI code makes hold.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		#region Variable
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		private Vector3 m_localPosition = Vector3.zero;
		private Quaternion m_localRotation = Quaternion.identity;
		private Vector3 m_localScale = Vector3.one;
		#endregion

		internal Transform()
		{
		}

		#region Hierarchy
		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_parent != null)
				{
					t = t.m_parent;
				}
				return t;
			}
		}

		public int childCount { get { return m_children.Count; } }

		/// <summary>
		/// The child at index; a blank placeholder has a blank child wherever the code looks.
		/// </summary>
		public Transform GetChild(int index)
		{
			while (index >= m_children.Count && gameObject.m_isPlaceholder)
			{
				Placeholders.AddBlankChild(gameObject, "Child" + m_children.Count);
			}
			// An index that is negative, or past the end on an object that is not a placeholder,
			// fails here with the list's ArgumentOutOfRangeException, while Unity raises its own
			// out-of-bounds error.
			return m_children[index];
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		/// <summary>
		/// Moves this object under parent (null: to the scene's roots); with worldPositionStays the
		/// world position, rotation and scale are kept.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_parent)
			{
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;

			if (m_parent != null)
			{
				m_parent.m_children.Remove(this);
			}
			else
			{
				EngineLoop.RemoveRoot(gameObject);
			}
			m_parent = parent;
			if (parent != null)
			{
				parent.m_children.Add(this);
				SetPrefabState(gameObject, parent.gameObject.m_isPrefab);
			}
			else if (!gameObject.m_isPrefab)
			{
				EngineLoop.AddRoot(gameObject);
			}
			EngineLoop.TreeChanged();

			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = parent != null ? parent.lossyScale : Vector3.one;
				m_localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
			}
			EngineLoop.RefreshTree(gameObject);
		}

		private static void SetPrefabState(GameObject go, bool isPrefab)
		{
			go.m_isPrefab = isPrefab;
			foreach (Transform child in go.transform.m_children)
			{
				SetPrefabState(child.gameObject, isPrefab);
			}
		}

		private static float Div(float a, float b)
		{
			return b == 0.0f ? a : a / b;
		}

		public void DetachChildren()
		{
			foreach (Transform child in m_children.ToArray())
			{
				child.SetParent(null, true);
			}
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_parent)
			{
				if (t == parent)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The descendant at a "a/b/c" path of child names; a blank placeholder has a blank child
		/// wherever the code looks.
		/// </summary>
		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.m_children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null && current.gameObject.m_isPlaceholder)
				{
					next = Placeholders.AddBlankChild(current.gameObject, part).transform;
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild(string n)
		{
			return Find(n);
		}

		public int GetSiblingIndex()
		{
			return m_parent != null ? m_parent.m_children.IndexOf(this) : EngineLoop.RootIndex(gameObject);
		}

		public void SetSiblingIndex(int index)
		{
			// On an object with no parent this stub does nothing and reports no tree change, while
			// Unity moves a root object among the scene's root objects.
			if (m_parent == null)
			{
				return;
			}
			m_parent.m_children.Remove(this);
			m_parent.m_children.Insert(Mathf.Clamp(index, 0, m_parent.m_children.Count), this);
			EngineLoop.TreeChanged();
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public IEnumerator GetEnumerator()
		{
			// Enumerates a copy of the children taken at this call, so reparenting inside a
			// foreach still visits each child once; Unity's enumerator reads children by index as
			// it goes, where such changes can skip some.
			return m_children.ToArray().GetEnumerator();
		}
		#endregion

		#region Local space
		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }
		#endregion

		#region World space
		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			// Multiplies the scales per axis and ignores rotation, while Unity's lossyScale also
			// carries the skew of a rotated child under a non-uniformly scaled parent.
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		/// <summary>
		/// A point of this object's space in world space.
		/// </summary>
		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 inParent = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, point);
			return m_parent == null ? inParent : m_parent.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 inParent = m_parent == null ? point : m_parent.InverseTransformPoint(point);
			Vector3 unrotated = Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition);
			return new Vector3(Div(unrotated.x, m_localScale.x), Div(unrotated.y, m_localScale.y), Div(unrotated.z, m_localScale.z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
		{
			Translate(new Vector3(x, y, z), relativeTo);
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
			{
				m_localRotation = m_localRotation * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction != Vector3.zero)
			{
				rotation = Quaternion.LookRotation(direction);
			}
		}
		#endregion
	}

	public sealed class RectTransform : Transform
	{
		#region Variable
		private Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 m_sizeDelta = new Vector2(100.0f, 100.0f);
		private Vector2 m_pivot = new Vector2(0.5f, 0.5f);
		#endregion

		public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
		public enum Axis { Horizontal = 0, Vertical = 1 }

		#region Properties
		public Vector2 anchorMin { get { return m_anchorMin; } set { KeepPosition(() => m_anchorMin = value); } }
		public Vector2 anchorMax { get { return m_anchorMax; } set { KeepPosition(() => m_anchorMax = value); } }
		public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }
		public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }

		/// <summary>
		/// The pivot's position from the anchors' reference point in the parent's rect.
		/// </summary>
		public Vector2 anchoredPosition
		{
			// Derived from the stored localPosition, so a later change of the parent's rect leaves
			// the object in place and shifts anchoredPosition, while Unity keeps anchoredPosition
			// and moves the object.
			get { return (Vector2)localPosition - AnchorReference(); }
			set
			{
				Vector2 p = AnchorReference() + value;
				localPosition = new Vector3(p.x, p.y, localPosition.z);
			}
		}

		public Vector3 anchoredPosition3D
		{
			get { Vector2 p = anchoredPosition; return new Vector3(p.x, p.y, localPosition.z); }
			set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
		}

		/// <summary>
		/// This object's rect in its own space: its size is the parent's size between the anchors
		/// plus sizeDelta, placed around the pivot.
		/// </summary>
		public Rect rect
		{
			get
			{
				Vector2 size = Size();
				return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); }
			set
			{
				Vector2 offset = value - offsetMin;
				m_sizeDelta -= offset;
				anchoredPosition += Vector2.Scale(offset, Vector2.one - m_pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
			set
			{
				Vector2 offset = value - offsetMax;
				m_sizeDelta += offset;
				anchoredPosition += Vector2.Scale(offset, m_pivot);
			}
		}
		#endregion

		#region Layout math
		private Rect ParentRect()
		{
			RectTransform p = parent as RectTransform;
			return p != null ? p.rect : new Rect(0.0f, 0.0f, 0.0f, 0.0f);
		}

		private Vector2 Size()
		{
			Rect parentRect = ParentRect();
			return Vector2.Scale(parentRect.size, m_anchorMax - m_anchorMin) + m_sizeDelta;
		}

		private Vector2 AnchorReference()
		{
			Rect parentRect = ParentRect();
			Vector2 anchor = m_anchorMin + Vector2.Scale(m_anchorMax - m_anchorMin, m_pivot);
			return parentRect.min + Vector2.Scale(parentRect.size, anchor);
		}

		private void KeepPosition(Action change)
		{
			Vector2 anchored = anchoredPosition;
			change();
			anchoredPosition = anchored;
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Vector2 parentSize = ParentRect().size;
			int i = (int)axis;
			Vector2 delta = m_sizeDelta;
			delta[i] = size - parentSize[i] * (m_anchorMax[i] - m_anchorMin[i]);
			m_sizeDelta = delta;
		}

		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
			bool end = edge == Edge.Top || edge == Edge.Right;
			float anchorValue = end ? 1.0f : 0.0f;
			Vector2 min = m_anchorMin, max = m_anchorMax, delta = m_sizeDelta, anchored = anchoredPosition;
			min[axis] = anchorValue;
			max[axis] = anchorValue;
			m_anchorMin = min;
			m_anchorMax = max;
			delta[axis] = size;
			m_sizeDelta = delta;
			anchored[axis] = end ? -inset - size * (1.0f - m_pivot[axis]) : inset + size * m_pivot[axis];
			anchoredPosition = anchored;
		}

		/// <summary>
		/// A null array or one shorter than four throws here, while Unity logs an error and returns
		/// without writing.
		/// </summary>
		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0.0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0.0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0.0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0.0f);
		}

		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++)
			{
				fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
			}
		}
		#endregion
	}
}
