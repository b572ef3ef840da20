// Stand-in for the commercial Xfinium.Pdf library (not served): flow tables. Columns have absolute widths or
// widths relative to the table (percent; a zero relative width shares what is left). Cells span columns and rows,
// take unset properties from their column (alignment) and the table's DefaultCell, and borders from the table's
// Border unless they have their own. Rows joined by row spans stay on one page.
using System;
using System.Collections.Generic;
using System.Linq;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.Text;

namespace Xfinium.Pdf.FlowDocument
{
	public class PdfFlowTableColumn
	{
		public double Width { get; set; }
		public bool WidthIsRelativeToTable { get; set; } = true;
		internal PdfGraphicAlign? horizontalAlign, verticalAlign;
		public PdfGraphicAlign HorizontalAlign { get => horizontalAlign ?? PdfGraphicAlign.Near; set => horizontalAlign = value; }
		public PdfGraphicAlign VerticalAlign { get => verticalAlign ?? PdfGraphicAlign.Near; set => verticalAlign = value; }
	}

	public class PdfFlowTableColumnCollection : List<PdfFlowTableColumn>
	{
	}

	public class PdfFlowTableCellCollection : List<PdfFlowTableCell>
	{
	}

	public class PdfFlowTableRow
	{
		public PdfFlowTableCellCollection Cells { get; } = new PdfFlowTableCellCollection();
		public PdfBrush Background { get; set; }
		public double MinHeight { get; set; }
	}

	public class PdfFlowTableRowCollection : List<PdfFlowTableRow>
	{
		public PdfFlowTableRow Add()
		{
			var row = new PdfFlowTableRow();
			Add(row);
			return row;
		}

		/// <summary>Adds a row with one cell per value: images become image cells, cells are taken as they are,
		/// anything else becomes a string cell.</summary>
		public PdfFlowTableRow AddRowWithCells(params object[] values)
		{
			var row = Add();
			foreach (var value in values)
			{
				if (value is PdfFlowTableCell cell) row.Cells.Add(cell);
				else if (value is PdfImage image) row.Cells.Add(new PdfFlowTableImageCell(image));
				else row.Cells.Add(new PdfFlowTableStringCell(value?.ToString()));
			}
			return row;
		}
	}

	public abstract class PdfFlowTableCell
	{
		internal PdfGraphicAlign? horizontalAlign, verticalAlign;

		public PdfFlowContentBorders Borders { get; set; }
		public PdfBrush Background { get; set; }
		public PdfFlowContentMargins InnerMargins { get; set; }
		public PdfGraphicAlign HorizontalAlign { get => horizontalAlign ?? PdfGraphicAlign.Near; set => horizontalAlign = value; }
		public PdfGraphicAlign VerticalAlign { get => verticalAlign ?? PdfGraphicAlign.Near; set => verticalAlign = value; }
		public uint ColSpan { get; set; } = 1;
		public uint RowSpan { get; set; } = 1;

		/// <summary>Height of the content (inner margins excluded) in the given inner width.</summary>
		internal abstract double ContentHeight(PdfFlowTableContent table, double width);

		internal abstract void DrawContent(PdfFlowTableContent table, PdfGraphics graphics, double x, double y, double width, double height, PdfGraphicAlign horizontal, PdfGraphicAlign vertical);

		internal static double Offset(PdfGraphicAlign align, double room)
		{
			switch (align)
			{
				case PdfGraphicAlign.Center:
				case PdfGraphicAlign.Middle:
					return room / 2;
				case PdfGraphicAlign.Far:
				case PdfGraphicAlign.Right:
				case PdfGraphicAlign.Bottom:
				case PdfGraphicAlign.End:
					return room;
				default:
					return 0;
			}
		}
	}

	public class PdfFlowTableStringCell : PdfFlowTableCell
	{
		internal bool? multiline, forceLongWordsWrap;

		public PdfFlowTableStringCell()
		{
		}

		public PdfFlowTableStringCell(string content)
		{
			Content = content;
		}

		public string Content { get; set; }
		public PdfFont Font { get; set; }
		public PdfBrush Color { get; set; }
		public bool Multiline { get => multiline ?? false; set => multiline = value; }
		public bool ForceLongWordsWrap { get => forceLongWordsWrap ?? false; set => forceLongWordsWrap = value; }

		private List<string> Lines(PdfFlowTableContent table, double width, out PdfFont font)
		{
			var defaults = table.DefaultCell as PdfFlowTableStringCell;
			font = Font ?? defaults?.Font ?? PdfFont.Default;
			var wrap = multiline ?? defaults?.multiline ?? false;
			var breakWords = forceLongWordsWrap ?? defaults?.forceLongWordsWrap ?? false;
			return PdfTextEngine.BreakLines(Content, font, wrap ? width : double.MaxValue, breakWords);
		}

		internal override double ContentHeight(PdfFlowTableContent table, double width)
		{
			var lines = Lines(table, width, out var font);
			return lines.Count * font.LineHeight;
		}

		internal override void DrawContent(PdfFlowTableContent table, PdfGraphics graphics, double x, double y, double width, double height, PdfGraphicAlign horizontal, PdfGraphicAlign vertical)
		{
			var lines = Lines(table, width, out var font);
			var brush = Color ?? (table.DefaultCell as PdfFlowTableStringCell)?.Color ?? new PdfBrush();
			var lineHeight = font.LineHeight;
			y += Offset(vertical, height - lines.Count * lineHeight);
			foreach (var line in lines)
			{
				graphics.DrawString(line, font, brush, x + Offset(horizontal, width - PdfTextEngine.Width(line, font)), y);
				y += lineHeight;
			}
		}
	}

	public class PdfFlowTableImageCell : PdfFlowTableCell
	{
		public PdfFlowTableImageCell(PdfImage image)
		{
			Image = image;
		}

		public PdfImage Image { get; set; }
		/// <summary>Drawn size in points; zero means from the image (scaled to keep its aspect), never wider than the cell.</summary>
		public double ImageWidth { get; set; }
		public double ImageHeight { get; set; }

		private void Size(double room, out double width, out double height)
		{
			var aspect = Image.Height > 0 ? Image.Width / Image.Height : 1;
			width = ImageWidth; height = ImageHeight;
			if (width <= 0 && height <= 0) { width = Image.XImage.PointWidth; height = Image.XImage.PointHeight; }
			else if (width <= 0) width = height * aspect;
			else if (height <= 0) height = width / aspect;
			if (width > room && room > 0) { height *= room / width; width = room; }
		}

		internal override double ContentHeight(PdfFlowTableContent table, double width)
		{
			Size(width, out _, out var height);
			return height;
		}

		internal override void DrawContent(PdfFlowTableContent table, PdfGraphics graphics, double x, double y, double width, double height, PdfGraphicAlign horizontal, PdfGraphicAlign vertical)
		{
			Size(width, out var w, out var h);
			graphics.DrawImage(Image, x + Offset(horizontal, width - w), y + Offset(vertical, height - h), w, h);
		}
	}

	public class PdfFlowTableCompositeCell : PdfFlowTableCell
	{
		public List<PdfFlowContent> Content { get; } = new List<PdfFlowContent>();

		internal override double ContentHeight(PdfFlowTableContent table, double width)
		{
			return Content.Sum(c => c.Measure(width));
		}

		internal override void DrawContent(PdfFlowTableContent table, PdfGraphics graphics, double x, double y, double width, double height, PdfGraphicAlign horizontal, PdfGraphicAlign vertical)
		{
			y += Offset(vertical, height - ContentHeight(table, width));
			foreach (var content in Content)
			{
				content.Draw(graphics, x, y, width);
				y += content.Measure(width);
			}
		}
	}

	public class PdfFlowTableContent : PdfFlowContent
	{
		public PdfFlowTableContent(int columns)
		{
			for (int i = 0; i < columns; i++)
				Columns.Add(new PdfFlowTableColumn());
		}

		public PdfFlowTableColumnCollection Columns { get; } = new PdfFlowTableColumnCollection();
		public PdfFlowTableRowCollection Rows { get; } = new PdfFlowTableRowCollection();
		/// <summary>Rows drawn first and again at the top of every page the table continues on.</summary>
		public PdfFlowTableRowCollection HeaderRows { get; } = new PdfFlowTableRowCollection();
		/// <summary>Gives every cell the properties it does not set itself.</summary>
		public PdfFlowTableCell DefaultCell { get; } = new PdfFlowTableStringCell();
		public PdfPen Border { get; set; }
		public double MinRowHeight { get; set; }

		/// <summary>Height of the whole table as drawn (header rows, rows and outer margins). Relative columns are
		/// measured against the width given as availableHeight (callers pass int.MaxValue or the page width); the
		/// flags of the callers' call forms measure the same height.</summary>
		public double GetContentHeight(double availableHeight = int.MaxValue, bool zeroHeight = false, bool isMinRowHeight = false,
			bool validateRowsHeight = false, bool measureMinRowHeight = false)
		{
			return Measure(availableHeight);
		}

		/// <summary>One cell placed on the grid.</summary>
		private class Slot
		{
			public PdfFlowTableCell Cell;
			public PdfFlowTableRow Row;
			public int RowIndex, Column, ColSpan, RowSpan;
		}

		/// <summary>Rows with their cells on the grid and the row heights.</summary>
		private class Grid
		{
			public List<Slot> Slots = new List<Slot>();
			public double[] Heights;
			/// <summary>For each row, the last row its row spans reach (rows to keep on one page).</summary>
			public int[] GroupEnd;
		}

		internal double[] ColumnWidths(double width)
		{
			var widths = new double[Columns.Count];
			double used = 0;
			int shared = 0;
			for (int i = 0; i < widths.Length; i++)
			{
				var column = Columns[i];
				if (!column.WidthIsRelativeToTable) widths[i] = column.Width;
				else if (column.Width > 0) widths[i] = width * column.Width / 100;
				else shared++;
				used += widths[i];
			}
			for (int i = 0; i < widths.Length; i++)
				if (Columns[i].WidthIsRelativeToTable && Columns[i].Width <= 0)
					widths[i] = Math.Max(0, width - used) / shared;
			return widths;
		}

		private PdfFlowContentMargins Inner(PdfFlowTableCell cell) => cell.InnerMargins ?? DefaultCell.InnerMargins ?? PdfFlowContentMargins.Zero;

		/// <summary>The cell's border pens (left, top, right, bottom): its own, else the default cell's, else the table's.</summary>
		private PdfPen[] Pens(PdfFlowTableCell cell)
		{
			var sides = cell.Borders ?? DefaultCell.Borders;
			return sides != null ? new[] { sides.Left, sides.Top, sides.Right, sides.Bottom } : new[] { Border, Border, Border, Border };
		}

		/// <summary>Space the borders and inner margins take inside a cell (left, top, right, bottom): a cell's height
		/// counts its top and bottom border.</summary>
		private double[] Insets(PdfFlowTableCell cell)
		{
			var inner = Inner(cell);
			var pens = Pens(cell);
			double W(int i) => pens[i]?.Width ?? 0;
			return new[] { inner.Left + W(0), inner.Top + W(1), inner.Right + W(2), inner.Bottom + W(3) };
		}

		private Grid Layout(List<PdfFlowTableRow> rows, double[] widths)
		{
			var grid = new Grid { Heights = new double[rows.Count], GroupEnd = new int[rows.Count] };
			var taken = new bool[rows.Count, widths.Length];
			for (int r = 0; r < rows.Count; r++)
			{
				int column = 0;
				foreach (var cell in rows[r].Cells)
				{
					while (column < widths.Length && taken[r, column]) column++;
					if (column >= widths.Length) break;
					var slot = new Slot
					{
						Cell = cell, Row = rows[r], RowIndex = r, Column = column,
						ColSpan = (int)Math.Max(1, Math.Min(cell.ColSpan, (uint)(widths.Length - column))),
						RowSpan = (int)Math.Max(1, Math.Min(cell.RowSpan, (uint)(rows.Count - r))),
					};
					for (int i = r; i < r + slot.RowSpan; i++)
						for (int j = column; j < column + slot.ColSpan; j++)
							taken[i, j] = true;
					grid.Slots.Add(slot);
					column += slot.ColSpan;
				}
				grid.Heights[r] = Math.Max(rows[r].MinHeight, MinRowHeight);
			}
			foreach (var slot in grid.Slots.OrderBy(s => s.RowSpan))
			{
				var inset = Insets(slot.Cell);
				var width = Enumerable.Range(slot.Column, slot.ColSpan).Sum(c => widths[c]) - inset[0] - inset[2];
				var need = slot.Cell.ContentHeight(this, width) + inset[1] + inset[3];
				var last = slot.RowIndex + slot.RowSpan - 1;
				var have = Enumerable.Range(slot.RowIndex, slot.RowSpan).Sum(i => grid.Heights[i]);
				if (need > have)
					grid.Heights[last] += need - have;
			}
			for (int r = 0; r < rows.Count; r++)
				grid.GroupEnd[r] = r;
			foreach (var slot in grid.Slots)
				for (int i = slot.RowIndex; i < slot.RowIndex + slot.RowSpan; i++)
					grid.GroupEnd[i] = Math.Max(grid.GroupEnd[i], slot.RowIndex + slot.RowSpan - 1);
			for (int r = rows.Count - 2; r >= 0; r--)
				if (grid.GroupEnd[r] > r)
					grid.GroupEnd[r] = Math.Max(grid.GroupEnd[r], grid.GroupEnd[r + 1]);
			return grid;
		}

		internal override double Measure(double width)
		{
			var widths = ColumnWidths(width - Outer.Left - Outer.Right);
			return Outer.Top + Layout(HeaderRows, widths).Heights.Sum() + Layout(Rows, widths).Heights.Sum() + Outer.Bottom;
		}

		internal override void Draw(PdfGraphics graphics, double x, double y, double width)
		{
			var widths = ColumnWidths(width - Outer.Left - Outer.Right);
			var header = Layout(HeaderRows, widths);
			var body = Layout(Rows, widths);
			y += Outer.Top;
			y += DrawRows(graphics, header, 0, HeaderRows.Count, widths, x + Outer.Left, y);
			DrawRows(graphics, body, 0, Rows.Count, widths, x + Outer.Left, y);
		}

		internal override void Place(PdfFlowDocument document)
		{
			var widths = ColumnWidths(document.ContentWidth - Outer.Left - Outer.Right);
			var header = Layout(HeaderRows, widths);
			var body = Layout(Rows, widths);
			var x = document.ContentLeft + Outer.Left;
			var headerHeight = header.Heights.Sum();
			var firstGroup = Rows.Count == 0 ? 0 : Enumerable.Range(0, body.GroupEnd[0] + 1).Sum(i => body.Heights[i]);
			if (!document.Fits(Outer.Top + headerHeight + firstGroup) && !document.AtTop)
				document.NewPage();
			document.Y += Outer.Top;
			document.Y += DrawRows(document.Graphics, header, 0, HeaderRows.Count, widths, x, document.Y);
			int row = 0;
			while (row < Rows.Count)
			{
				var end = body.GroupEnd[row] + 1;
				var height = Enumerable.Range(row, end - row).Sum(i => body.Heights[i]);
				var last = end >= Rows.Count;
				if (!document.Fits(height + (last ? Outer.Bottom : 0)) && row > 0)
				{
					document.NewPage();
					document.Y += DrawRows(document.Graphics, header, 0, HeaderRows.Count, widths, x, document.Y);
				}
				document.Y += DrawRows(document.Graphics, body, row, end, widths, x, document.Y);
				row = end;
			}
			document.Y += Outer.Bottom;
		}

		/// <summary>Draws rows [from, to) of the grid at y; returns their height. Backgrounds and content go first,
		/// borders last so no background covers a border.</summary>
		private double DrawRows(PdfGraphics graphics, Grid grid, int from, int to, double[] widths, double x, double y)
		{
			var slots = grid.Slots.Where(s => s.RowIndex >= from && s.RowIndex < to).ToList();
			var tops = new double[grid.Heights.Length + 1];
			for (int r = from; r < grid.Heights.Length; r++)
				tops[r + 1] = tops[r] + (r >= from ? grid.Heights[r] : 0);
			var lefts = new double[widths.Length + 1];
			for (int c = 0; c < widths.Length; c++)
				lefts[c + 1] = lefts[c] + widths[c];
			var borders = new List<Action>();
			foreach (var slot in slots)
			{
				var cell = slot.Cell;
				double cx = x + lefts[slot.Column], cy = y + tops[slot.RowIndex] - tops[from];
				double cw = lefts[slot.Column + slot.ColSpan] - lefts[slot.Column];
				double ch = tops[Math.Min(slot.RowIndex + slot.RowSpan, grid.Heights.Length)] - tops[slot.RowIndex];
				var background = cell.Background ?? slot.Row.Background ?? DefaultCell.Background;
				if (background != null)
					graphics.DrawRectangle(background, cx, cy, cw, ch);
				var inset = Insets(cell);
				var column = Columns[slot.Column];
				var horizontal = cell.horizontalAlign ?? column.horizontalAlign ?? DefaultCell.horizontalAlign ?? PdfGraphicAlign.Near;
				var vertical = cell.verticalAlign ?? column.verticalAlign ?? DefaultCell.verticalAlign ?? PdfGraphicAlign.Near;
				cell.DrawContent(this, graphics, cx + inset[0], cy + inset[1], cw - inset[0] - inset[2], ch - inset[1] - inset[3], horizontal, vertical);
				var pens = Pens(cell);
				borders.Add(() =>
				{
					// Borders are drawn on the cell's edges, so a border two cells share is one line.
					PdfPen left = pens[0], top = pens[1], right = pens[2], bottom = pens[3];
					if (left != null && left.Width > 0) graphics.DrawLine(left, cx, cy, cx, cy + ch);
					if (top != null && top.Width > 0) graphics.DrawLine(top, cx, cy, cx + cw, cy);
					if (right != null && right.Width > 0) graphics.DrawLine(right, cx + cw, cy, cx + cw, cy + ch);
					if (bottom != null && bottom.Width > 0) graphics.DrawLine(bottom, cx, cy + ch, cx + cw, cy + ch);
				});
			}
			borders.ForEach(b => b());
			return tops[to] - tops[from];
		}
	}
}
