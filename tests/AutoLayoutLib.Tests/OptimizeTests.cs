using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using AutoLayoutLib;
using Xunit;

// The optimizer keeps its settings and its parser in static fields and writes temp.lpx.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoLayoutLib.Tests
{
	public class OptimizeTests
	{
		// Each token: id, parentid, x, y, width, height, optimal width, optimal height. The first is the dialog.
		static string Lpx(params int[][] tokens)
		{
			StringBuilder sb = new StringBuilder("<lpx><file id=\"1\" name=\"d.rc\" datatype=\"winres\"><resource id=\"1\" type=\"dialog\" name=\"D\">");
			foreach (int[] t in tokens)
			{
				string layout = "<layout size=\"" + t[5] + "," + t[4] + "\" optimalsize=\"{0}\" position=\"" + t[2] + "," + t[3] + "\" />";
				sb.Append("<token id=\"" + t[0] + "\" parentid=\"" + t[1] + "\"><source>" + string.Format(layout, t[5] + "," + t[4]) + "</source><target>" + string.Format(layout, t[7] + "," + t[6]) + "</target></token>");
			}
			return sb.Append("</resource></file></lpx>").ToString();
		}

		static XmlDocument Load(string lpx)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(lpx);
			return doc;
		}

		// x, y, width, height of a token's layout in a branch
		static Rectangle Layout(XmlDocument doc, int id, string branch)
		{
			XmlElement layout = (XmlElement)doc.SelectSingleNode("//token[@id=" + id + "]/" + branch + "/layout");
			string[] size = layout.GetAttribute("size").Split(',');
			string[] position = layout.GetAttribute("position").Split(',');
			return new Rectangle(int.Parse(position[0]), int.Parse(position[1]), int.Parse(size[1]), int.Parse(size[0]));
		}

		static int Parent(XmlDocument doc, int id)
		{
			return int.Parse(((XmlElement)doc.SelectSingleNode("//token[@id=" + id + "]")).GetAttribute("parentid"));
		}

		[Fact]
		public void GrownTextsMoveAndGrowControlsApartInsideTheGrownDialog()
		{
			AutoLayoutLib.ConfigObject = new ConfigObj();
			XmlDocument doc = Load(AutoLayoutLib.Optimize(File.ReadAllText("sample.lpx")));

			XmlNodeList tokens = doc.SelectNodes("//token[@id!=1]");
			foreach (XmlElement a in tokens)
			{
				int id = int.Parse(a.GetAttribute("id"));
				Rectangle rect = Layout(doc, id, "modified");
				Assert.True(Layout(doc, Parent(doc, id), "modified").Contains(rect), "token " + id + " inside its parent");
				foreach (XmlElement b in tokens)
				{
					int other = int.Parse(b.GetAttribute("id"));
					if (other != id && Parent(doc, other) == Parent(doc, id))
						Assert.False(rect.IntersectsWith(Layout(doc, other, "modified")), id + " and " + other + " overlap");
				}
			}
			// The label and the check box take their optimal widths, the edit and the second check
			// box move MinimalSpace away from them, the group and the dialog grow along.
			Assert.Equal(70, Layout(doc, 2, "modified").Width);
			Assert.Equal(84, Layout(doc, 3, "modified").X);
			Assert.Equal(120, Layout(doc, 5, "modified").Width);
			Assert.Equal(Layout(doc, 5, "modified").Right + 4, Layout(doc, 6, "modified").X);
			Assert.True(Layout(doc, 4, "modified").Width > 200);
			Assert.True(Layout(doc, 1, "modified").Width > 220);
			Assert.Equal(100, Layout(doc, 1, "modified").Height);
		}

		[Fact]
		public void DialogGrowsOnlyWhileTheUnusedAreaMayGrowThatMuch()
		{
			// Three full rows of label and edit; the first label grows and pushes its edit out.
			string lpx = Lpx(new[] { 1, 0, 0, 0, 200, 60, 200, 60 },
				new[] { 2, 1, 10, 4, 40, 16, 70, 16 }, new[] { 3, 1, 55, 4, 135, 16, 135, 16 },
				new[] { 4, 1, 10, 22, 40, 16, 40, 16 }, new[] { 5, 1, 55, 22, 135, 16, 135, 16 },
				new[] { 6, 1, 10, 40, 40, 16, 40, 16 }, new[] { 7, 1, 55, 40, 135, 16, 135, 16 });

			XmlDocument grown = Load(AutoLayoutLib.Optimize(lpx, new ConfigObj(false, 2, 4, 10, true, false)));
			Assert.Equal(new Rectangle(0, 0, 229, 60), Layout(grown, 1, "modified"));
			Assert.Equal(84, Layout(grown, 3, "modified").X);

			XmlDocument kept = Load(AutoLayoutLib.Optimize(lpx, new ConfigObj(false, 2, 4, 0, true, false)));
			for (int id = 1; id <= 7; id++)
				Assert.Equal(Layout(kept, id, "target"), Layout(kept, id, "modified"));
		}

		[Fact]
		public void ParentLinksAreRebuiltFromPositionsWithinTheChildTolerance()
		{
			// 3 lies in group 2 but is linked to the dialog, 4 is linked to the group but lies
			// outside it, 5 sticks out of the group by two pixels.
			string lpx = Lpx(new[] { 1, 0, 0, 0, 300, 100, 300, 100 }, new[] { 2, 1, 10, 10, 100, 50, 100, 50 },
				new[] { 3, 1, 20, 20, 40, 14, 40, 14 }, new[] { 4, 2, 200, 20, 40, 14, 40, 14 },
				new[] { 5, 1, 70, 40, 42, 14, 42, 14 });

			XmlDocument doc = Load(AutoLayoutLib.Optimize(lpx, new ConfigObj(false, 2, 4, 10, true, true)));
			Assert.Equal(new[] { 0, 1, 2, 1, 2 }, new[] { Parent(doc, 1), Parent(doc, 2), Parent(doc, 3), Parent(doc, 4), Parent(doc, 5) });
			// Positions stay absolute when the links change.
			Assert.Equal(Layout(doc, 3, "target"), Layout(doc, 3, "modified"));

			doc = Load(AutoLayoutLib.Optimize(lpx, new ConfigObj(false, 0, 4, 10, true, true)));
			Assert.Equal(1, Parent(doc, 5));
		}

		[Fact]
		public void ControlsShrinkToShorterTextsOnlyWithAllowSmaller()
		{
			string lpx = Lpx(new[] { 1, 0, 0, 0, 200, 60, 200, 60 }, new[] { 2, 1, 10, 10, 80, 14, 50, 10 });

			XmlDocument kept = Load(AutoLayoutLib.Optimize(lpx, new ConfigObj(false, 2, 4, 10, true, true)));
			Assert.Equal(Layout(kept, 2, "source"), Layout(kept, 2, "modified"));
			Assert.Equal(Layout(kept, 1, "source"), Layout(kept, 1, "modified"));

			XmlDocument shrunk = Load(AutoLayoutLib.Optimize(lpx, new ConfigObj(true, 2, 4, 100, true, true)));
			Assert.Equal(new Rectangle(10, 10, 50, 10), Layout(shrunk, 2, "modified"));
		}

		[Fact]
		public void ControlsSharingAnEdgeKeepItOnlyWithStretchCommonEdges()
		{
			// Two buttons in a column, right edges at 90; the upper one needs 100 pixels.
			string lpx = Lpx(new[] { 1, 0, 0, 0, 200, 60, 200, 60 },
				new[] { 2, 1, 10, 10, 80, 14, 100, 14 }, new[] { 3, 1, 10, 30, 80, 14, 80, 14 });

			XmlDocument on = Load(AutoLayoutLib.Optimize(lpx, new ConfigObj(false, 2, 4, 10, true, true)));
			Assert.Equal(new Rectangle(10, 30, 100, 14), Layout(on, 3, "modified"));

			XmlDocument off = Load(AutoLayoutLib.Optimize(lpx, new ConfigObj(false, 2, 4, 10, true, false)));
			Assert.Equal(new Rectangle(10, 30, 80, 14), Layout(off, 3, "modified"));
		}

		[Fact]
		public void ControlsThatOverlappedBeforeStayTogetherAndStretchAlong()
		{
			// A label hangs below a picture that reaches 10 pixels beyond the label's right edge.
			string lpx = Lpx(new[] { 1, 0, 0, 0, 200, 60, 200, 60 },
				new[] { 2, 1, 10, 10, 60, 20, 60, 20 }, new[] { 3, 1, 40, 20, 20, 20, 50, 20 });

			XmlDocument doc = Load(AutoLayoutLib.Optimize(lpx, new ConfigObj(false, 2, 4, 10, true, true)));
			Assert.Equal(new Rectangle(40, 20, 50, 20), Layout(doc, 3, "modified"));
			Assert.Equal(new Rectangle(10, 10, 90, 20), Layout(doc, 2, "modified"));

			doc = Load(AutoLayoutLib.Optimize(lpx, new ConfigObj(false, 2, 4, 10, false, true)));
			Assert.Equal(new Rectangle(40, 20, 50, 20), Layout(doc, 3, "modified"));
			Assert.Equal(new Rectangle(10, 10, 60, 20), Layout(doc, 2, "modified"));
		}

		[Fact]
		public void ControlsOutsideTheDialogStayOutsideWhenItGrows()
		{
			// 3 is hidden right of the dialog; the edit pushed by the grown label widens the dialog past it.
			string lpx = Lpx(new[] { 1, 0, 0, 0, 200, 60, 200, 60 }, new[] { 2, 1, 10, 10, 40, 14, 100, 14 },
				new[] { 3, 1, 210, 10, 20, 14, 20, 14 }, new[] { 4, 1, 55, 10, 135, 14, 135, 14 });

			XmlDocument doc = Load(AutoLayoutLib.Optimize(lpx, new ConfigObj(false, 2, 4, 100, true, true)));
			int width = Layout(doc, 1, "modified").Width;
			Assert.True(width > 230);
			Assert.Equal(new Rectangle(width, 10, 20, 14), Layout(doc, 3, "modified"));
		}

		[Fact]
		public void LpxWithoutADialogComesBackUnchanged()
		{
			string lpx = Lpx(new[] { 1, 0, 0, 0, 200, 60, 200, 60 }, new[] { 2, 1, 10, 10, 40, 14, 100, 14 }).Replace("type=\"dialog\"", "type=\"menu\"");

			Assert.Equal(Load(lpx).DocumentElement.OuterXml, Load(AutoLayoutLib.Optimize(lpx, new ConfigObj())).DocumentElement.OuterXml);
		}
	}
}
