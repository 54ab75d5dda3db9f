// Stand-in for the Unity engine's UnityEngine.UI.GridLayoutGroup (the engine can't be had here): the
// engine's grid of equal cells.
namespace UnityEngine.UI
{
	/// <summary> Places the children in a grid of equal cells. </summary>
	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

		private Corner m_StartCorner = Corner.UpperLeft;
		private Axis m_StartAxis = Axis.Horizontal;
		private Vector2 m_CellSize = new Vector2(100, 100);
		private Vector2 m_Spacing = Vector2.zero;
		private Constraint m_Constraint = Constraint.Flexible;
		private int m_ConstraintCount = 2;

		#region Settings
		public Corner startCorner { get { return m_StartCorner; } set { SetProperty(ref m_StartCorner, value); } }
		public Axis startAxis { get { return m_StartAxis; } set { SetProperty(ref m_StartAxis, value); } }
		public Vector2 cellSize { get { return m_CellSize; } set { SetProperty(ref m_CellSize, value); } }
		public Vector2 spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }
		public Constraint constraint { get { return m_Constraint; } set { SetProperty(ref m_Constraint, value); } }
		public int constraintCount { get { return m_ConstraintCount; } set { SetProperty(ref m_ConstraintCount, Mathf.Max(1, value)); } }
		#endregion

		#region Layout
		public override void CalculateLayoutInputHorizontal()
		{
			base.CalculateLayoutInputHorizontal();
			int minColumns, preferredColumns;
			if (m_Constraint == Constraint.FixedColumnCount)
			{
				minColumns = preferredColumns = m_ConstraintCount;
			}
			else if (m_Constraint == Constraint.FixedRowCount)
			{
				minColumns = preferredColumns = Mathf.CeilToInt(rectChildren.Count / (float)m_ConstraintCount - 0.001f);
			}
			else
			{
				minColumns = 1;
				preferredColumns = Mathf.CeilToInt(Mathf.Sqrt(rectChildren.Count));
			}
			SetLayoutInputForAxis(
				padding.horizontal + (cellSize.x + spacing.x) * minColumns - spacing.x,
				padding.horizontal + (cellSize.x + spacing.x) * preferredColumns - spacing.x,
				-1, 0);
		}

		public override void CalculateLayoutInputVertical()
		{
			int minRows;
			if (m_Constraint == Constraint.FixedColumnCount)
			{
				minRows = Mathf.CeilToInt(rectChildren.Count / (float)m_ConstraintCount - 0.001f);
			}
			else if (m_Constraint == Constraint.FixedRowCount)
			{
				minRows = m_ConstraintCount;
			}
			else
			{
				float width = rectTransform.rect.width;
				int cellCountX = Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
				minRows = Mathf.CeilToInt(rectChildren.Count / (float)cellCountX);
			}
			float minSpace = padding.vertical + (cellSize.y + spacing.y) * minRows - spacing.y;
			SetLayoutInputForAxis(minSpace, minSpace, -1, 1);
		}

		public override void SetLayoutHorizontal() { SetCellsAlongAxis(0); }
		public override void SetLayoutVertical() { SetCellsAlongAxis(1); }

		/// <summary> Horizontal pass: sizes every child to a cell. Vertical pass: places them in the grid. </summary>
		private void SetCellsAlongAxis(int axis)
		{
			int count = rectChildren.Count;
			if (axis == 0)
			{
				for (int i = 0; i < count; i++)
				{
					// Unlike Unity, whose GridLayoutGroup also registers each child's anchors,
					// anchored position and size delta with its tracker as driven by the group,
					// this stub only sets those values.
					RectTransform rect = rectChildren[i];
					rect.anchorMin = Vector2.up;
					rect.anchorMax = Vector2.up;
					rect.sizeDelta = cellSize;
				}
				return;
			}

			float width = rectTransform.rect.size.x;
			float height = rectTransform.rect.size.y;
			int cellCountX = 1;
			int cellCountY = 1;
			if (m_Constraint == Constraint.FixedColumnCount)
			{
				cellCountX = m_ConstraintCount;
				if (count > cellCountX)
					cellCountY = count / cellCountX + (count % cellCountX > 0 ? 1 : 0);
			}
			else if (m_Constraint == Constraint.FixedRowCount)
			{
				cellCountY = m_ConstraintCount;
				if (count > cellCountY)
					cellCountX = count / cellCountY + (count % cellCountY > 0 ? 1 : 0);
			}
			else
			{
				cellCountX = cellSize.x + spacing.x <= 0 ? int.MaxValue
					: Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
				cellCountY = cellSize.y + spacing.y <= 0 ? int.MaxValue
					: Mathf.Max(1, Mathf.FloorToInt((height - padding.vertical + spacing.y + 0.001f) / (cellSize.y + spacing.y)));
			}

			int cornerX = (int)startCorner % 2;
			int cornerY = (int)startCorner / 2;
			int cellsPerMainAxis, actualCellCountX, actualCellCountY;
			if (startAxis == Axis.Horizontal)
			{
				cellsPerMainAxis = cellCountX;
				actualCellCountX = Mathf.Clamp(cellCountX, 1, count);
				actualCellCountY = Mathf.Clamp(cellCountY, 1, Mathf.CeilToInt(count / (float)cellsPerMainAxis));
			}
			else
			{
				cellsPerMainAxis = cellCountY;
				actualCellCountY = Mathf.Clamp(cellCountY, 1, count);
				actualCellCountX = Mathf.Clamp(cellCountX, 1, Mathf.CeilToInt(count / (float)cellsPerMainAxis));
			}

			Vector2 requiredSpace = new Vector2(
				actualCellCountX * cellSize.x + (actualCellCountX - 1) * spacing.x,
				actualCellCountY * cellSize.y + (actualCellCountY - 1) * spacing.y);
			Vector2 startOffset = new Vector2(GetStartOffset(0, requiredSpace.x), GetStartOffset(1, requiredSpace.y));

			for (int i = 0; i < count; i++)
			{
				int positionX, positionY;
				if (startAxis == Axis.Horizontal)
				{
					positionX = i % cellsPerMainAxis;
					positionY = i / cellsPerMainAxis;
				}
				else
				{
					positionX = i / cellsPerMainAxis;
					positionY = i % cellsPerMainAxis;
				}
				if (cornerX == 1)
					positionX = actualCellCountX - 1 - positionX;
				if (cornerY == 1)
					positionY = actualCellCountY - 1 - positionY;

				SetChildAlongAxis(rectChildren[i], 0, startOffset.x + (cellSize[0] + spacing[0]) * positionX, cellSize[0]);
				SetChildAlongAxis(rectChildren[i], 1, startOffset.y + (cellSize[1] + spacing[1]) * positionY, cellSize[1]);
			}
		}
		#endregion
	}
}
