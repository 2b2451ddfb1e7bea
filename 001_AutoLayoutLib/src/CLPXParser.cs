/*
 * Reads an LPX XML document of file, resource and token elements, where each token holds layout
 * elements under source, target or modified. The optimized pass for one dialog resource runs as
 * follows. GetResourceLayout calls BuildHierarchy, which reassigns token parentid attributes by
 * geometric containment. It then rebuilds the target layout tree from those parentids and fills
 * ControlsArray with one container list per nesting depth. CheckOriginalOverlap and then
 * RelayControlsArray resize and place the controls. WriteOut stores absolute results in a modified
 * element on each token. All methods share _doc and ControlsArray, so this call order matters.
 */
using System;
using System.Xml;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace AutoLayoutLib
{
	public class CLPXParser
	{
		/// <summary>
		/// Set to a relative name in LoadFromString; BuildHierarchy and WriteOut save _doc to this
		/// file in the working directory and load it back.
		/// </summary>
		private string _filename;
		private XmlDocument _doc = new XmlDocument();

		/// <summary>
		/// One ArrayList per nesting depth, each holding ControlClass containers. Index 0 holds
		/// only the dialog root, added first. It is cleared for every resource.
		/// </summary>
		private ArrayList ControlsArray = new ArrayList();
		/// <summary>
		/// HierarchyItem boxes kept in ascending order of area; only BuildHierarchy reads them.
		/// </summary>
		private ArrayList HierarchyArray = new ArrayList();

		public CLPXParser()
		{
		}

		public void LoadFromString(string lpxstring)
		{
			try
			{
				// With no resolver, LoadXml does not fetch external DTDs or entities referenced by
				// the string.
				_doc.XmlResolver = null;
				_doc.LoadXml(lpxstring);
				_filename = "temp.lpx";
			}
			catch (Exception e)
			{
				// The error is only shown in a message box and not rethrown, so callers go on with
				// whatever _doc holds.
				MessageBox.Show(e.Message);
			}
		}

		public LPXFileNode[] GetFiles()
		{
			ArrayList list = new ArrayList();

			// Matches file elements at any depth. The id, name and datatype attributes must all
			// exist, otherwise .Value on the missing attribute throws, and id must parse as an
			// int.
			XmlNodeList nodes = _doc.GetElementsByTagName("file");

			foreach (XmlNode nd in nodes)
			{
				LPXFileNode fileNode = new LPXFileNode(
					int.Parse(nd.Attributes["id"].Value),
					nd.Attributes["name"].Value,
					nd.Attributes["datatype"].Value);

				list.Add(fileNode);
			}
			return list.ToArray(typeof(LPXFileNode)) as LPXFileNode[];
		}

		/// <summary>
		/// Returns only the resources that lie inside the file whose id equals fileId.
		/// </summary>
		public LPXResourceNode[] GetResources(int fileId)
		{
			ArrayList list = new ArrayList();

			// The XPath compares @id as a number, so an attribute such as "07" still matches
			// fileId 7. Resources nested at any depth inside that file are returned.
			XmlNodeList nodes = _doc.SelectNodes("//file[@id=" + fileId.ToString() + "]//resource");

			foreach (XmlNode nd in nodes)
			{
				LPXResourceNode resourceNode = new LPXResourceNode(
					int.Parse(nd.Attributes["id"].Value),
					nd.Attributes["type"].Value,
					nd.Attributes["name"].Value);

				list.Add(resourceNode);
			}
			return list.ToArray(typeof(LPXResourceNode)) as LPXResourceNode[];
		}

		/// <summary>
		/// Rebuilds a tree from the flat token list: the children of tokenId are the direct token
		/// children of resourceNode whose parentid equals it, each read through the layout under
		/// the selected branch.
		/// </summary>
		public LPXLayoutNode[] GetLayoutChilds(XmlNode resourceNode, int tokenId, SelectionType selection)
		{
			string layoutRef;
			switch (selection)
			{
				case SelectionType.Source:
					layoutRef = "source";
					break;
				case SelectionType.Target:
					layoutRef = "target";
					break;
				case SelectionType.Optimized:
					layoutRef = "modified";
					break;
				default:
					// Unknown selections fall back to target here, whereas GetResourceLayout falls
					// back to source.
					layoutRef = "target";
					break;
			}

			ArrayList layoutNodes = new ArrayList();
			XmlNodeList childNodes = resourceNode.SelectNodes("token[@parentid=" + tokenId.ToString() + "]/" + layoutRef + "/layout");

			foreach (XmlNode nd in childNodes)
			{
				LPXLayoutNode node = CreateLayoutNode(nd);

				// Recurses with the child's own token id, found as the layout's grandparent
				// (layout, then branch, then token), so the whole subtree is built depth first.
				node.Childs = GetLayoutChilds(resourceNode,
					int.Parse(nd.ParentNode.ParentNode.Attributes["id"].Value),
					selection);

				layoutNodes.Add(node);
			}
			return layoutNodes.ToArray(typeof(LPXLayoutNode)) as LPXLayoutNode[];
		}

		private LPXLayoutNode CreateLayoutNode(XmlNode nd)
		{
			// Any element other than layout yields null.
			if (nd.Name != "layout")
				return null;

			LPXLayoutNode node = new LPXLayoutNode();

			string strSize = nd.Attributes["size"].Value;
			string strOptimalSize = nd.Attributes["optimalsize"].Value;
			string strPosition = nd.Attributes["position"].Value;

			// ID and pID come from the owning token, not from the layout element.
			node.ID = int.Parse(
				nd.ParentNode.ParentNode.Attributes.GetNamedItem("id").Value);
			node.pID = int.Parse(
				nd.ParentNode.ParentNode.Attributes.GetNamedItem("parentid").Value);

			node.Size = new Size();
			//Assigning 'size'
			string[] splitSize = strSize.Split(new char[] { ',' });
			Size sizeTemp = new Size();
			// The size attribute is read as "height,width": for example, "20, 100" gives Height 20
			// and Width 100. Spaces are trimmed.
			sizeTemp.Height = int.Parse(splitSize[0].Trim());
			sizeTemp.Width = int.Parse(splitSize[1].Trim());
			node.Size = sizeTemp;

			//Assigning 'optimalsize'
			sizeTemp = new Size();
			splitSize = strOptimalSize.Split(new char[] { ',' });
			sizeTemp.Height = int.Parse(splitSize[0].Trim());
			sizeTemp.Width = int.Parse(splitSize[1].Trim());
			node.OptimalSize = sizeTemp;

			//Assigning 'position'
			string[] splitPosition = strPosition.Split(new char[] { ',' });
			Point point = new Point();
			// The position attribute is read in the other order, "x,y".
			point.X = int.Parse(splitPosition[0].Trim());
			point.Y = int.Parse(splitPosition[1].Trim());
			node.Position = point;

			return node;
		}

		public void GetResourceLayout(int resourceId, SelectionType selection)
		{
			// Must run first: it rewrites token parentid attributes in _doc, and the tree read
			// below uses them.
			if (selection == SelectionType.Optimized)
				BuildHierarchy(resourceId);

			ControlsArray.Clear();

			string layoutRef;
			switch (selection)
			{
				case SelectionType.Source:
					layoutRef = "source";
					break;
				case SelectionType.Target:
					layoutRef = "target";
					break;
				case SelectionType.Optimized:
					layoutRef = "modified";
					break;
				default:
					layoutRef = "source";
					break;
			}

			LPXLayoutNode source = new LPXLayoutNode();
			XmlNodeList nodes = _doc.GetElementsByTagName("resource");
			XmlNode dialog = null;
			foreach (XmlNode nd in nodes)
			{
				// Compares id as a string here, so "07" does not match 7, unlike the numeric XPath
				// in GetResources.
				if (nd.Attributes["id"].Value == resourceId.ToString()
					&& nd.Attributes["type"].Value == "dialog")
				{
					dialog = nd;
					break;
				}
			}
			// A missing resource, or one whose type isn't dialog, ends the call without changes
			// (after BuildHierarchy has also returned early).
			if (dialog == null)
				return;

			LPXLayoutNode target = new LPXLayoutNode();
			// The first token's target layout is taken as the dialog root; if it has none,
			// parentNode is null and the next line throws.
			XmlNode parentNode = dialog.SelectSingleNode("token[1]/target/layout");
			int tokenId = int.Parse(parentNode.ParentNode.ParentNode.Attributes["id"].Value);
			target = CreateLayoutNode(parentNode);
			// The working tree is always built from target layouts, whatever selection was asked
			// for.
			target.Childs = GetLayoutChilds(dialog, tokenId, SelectionType.Target);

			if (selection == SelectionType.Optimized)
			{
				// Order matters: containers must exist before overlap checks, relayout must finish
				// before WriteOut turns relative positions into absolute ones.
				FillControlsArray(target, 0, -1);
				CheckOriginalOverlap();
				RelayControlsArray();
				WriteOut();
			}
			
			parentNode = dialog.SelectSingleNode("token[1]/"+layoutRef+"/layout");
			tokenId = int.Parse(parentNode.ParentNode.ParentNode.Attributes["id"].Value);
			source = CreateLayoutNode(parentNode);
			source.Childs = GetLayoutChilds(dialog, tokenId, selection);

		}

		/// <summary>
		/// Re-parents each control to the smallest other box that contains it, within
		/// ChildTolerance on every side. The new parents are written into the token parentid
		/// attributes.
		/// </summary>
		public void BuildHierarchy(int resourceId)
		{
			HierarchyArray.Clear();
			XmlNodeList nodes = _doc.GetElementsByTagName("resource");
			XmlNode dialog = null;
			foreach (XmlNode nd in nodes)
			{
				if (nd.Attributes["id"].Value == resourceId.ToString() && nd.Attributes["type"].Value == "dialog")
				{
					dialog = nd;
					break;
				}
			}
			if (dialog == null)
				return;

			LPXLayoutNode target = new LPXLayoutNode();
			XmlNode parentNode = dialog.SelectSingleNode("token[1]/target/layout");
			int tokenId = int.Parse(parentNode.ParentNode.ParentNode.Attributes["id"].Value);
			target = CreateLayoutNode(parentNode);
			target.Childs = GetLayoutChilds(dialog, tokenId, SelectionType.Target);

			int tempID = -1;
			// Inserts the root and every descendant in ascending area, so scanning j > i visits
			// candidates from the smallest upward.
			AddtoHierarchyList(target);

			int i,j;
			for (i = 0; i < HierarchyArray.Count; i++)
			{
				tempID = -1;
				// The scan stops at the first container found, which is the smallest box that can
				// hold item i.
				for (j = i + 1; (j < HierarchyArray.Count) && (tempID == -1); j++)
				{
					if (((HierarchyItem)HierarchyArray[i]).X1 != ((HierarchyItem)HierarchyArray[j]).X1
						 || ((HierarchyItem)HierarchyArray[i]).Y1 != ((HierarchyItem)HierarchyArray[j]).Y1
						 || ((HierarchyItem)HierarchyArray[i]).X2 != ((HierarchyItem)HierarchyArray[j]).X2
						 || ((HierarchyItem)HierarchyArray[i]).Y2 != ((HierarchyItem)HierarchyArray[j]).Y2)
					{
						// Check whether Child i is whithin Parent j
						if ((((HierarchyItem)HierarchyArray[i]).X1 >= (((HierarchyItem)HierarchyArray[j]).X1) - AutoLayoutLib.ChildTolerance)
							 && (((HierarchyItem)HierarchyArray[i]).Y1 >= (((HierarchyItem)HierarchyArray[j]).Y1) - AutoLayoutLib.ChildTolerance)
							 && (((HierarchyItem)HierarchyArray[i]).X2 <= (((HierarchyItem)HierarchyArray[j]).X2) + AutoLayoutLib.ChildTolerance)
							 && (((HierarchyItem)HierarchyArray[i]).Y2 <= (((HierarchyItem)HierarchyArray[j]).Y2) + AutoLayoutLib.ChildTolerance))
						{
							// Example, with ChildTolerance 2: child (10,10)-(50,30) lies in
							// (12,8)-(60,40), since 10 >= 12-2, 10 >= 8-2, 50 <= 62 and 30 <= 42.
							tempID = ((HierarchyItem)HierarchyArray[j]).ID;
						}
					}
				}
				// Items with no container, such as the root, keep their original parentid. Boxes
				// with identical coordinates were skipped above so that they never parent each
				// other.
				if (tempID != -1)
				{
					ModifyParent(target, ((HierarchyItem)HierarchyArray[i]).ID, tempID);
				}
			}
			try
			{
				// Round-trips _doc through _filename; any failure only shows a message box.
				_doc.Save(_filename);
				_doc.Load(_filename);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		public void AddtoHierarchyList(LPXLayoutNode targetRet)
		{
			int area;
			int i;
			// Insertion sort: the new item goes before the first item of equal or larger area, so
			// among equal areas the later-added item comes first.
			area = targetRet.Size.Width * targetRet.Size.Height;

			for (i = 0; i < HierarchyArray.Count; i++)
			{
				if (((HierarchyItem)HierarchyArray[i]).area >= area)
					break;
			}
			// The box runs from position to position plus size, using positions exactly as stored
			// with no parent offset added.
			HierarchyArray.Insert(i, new HierarchyItem(targetRet.ID, targetRet.Position.X, targetRet.Position.Y, (targetRet.Position.X + targetRet.Size.Width), (targetRet.Position.Y + targetRet.Size.Height), area));

			for (i = 0; i < targetRet.Childs.Length; i++)
			{
				AddtoHierarchyList(targetRet.Childs[i]);
			}
		}

		public void ModifyParent(LPXLayoutNode targetRet, int ID, int pID)
		{
			// Updates the parentid of every token in _doc whose id equals ID, and the tree node's
			// pID, then stops descending.
			if (targetRet.ID == ID)
			{
				XmlNodeList nodes = _doc.GetElementsByTagName("token");

				foreach (XmlNode nd in nodes)
				{
					if (int.Parse(nd.Attributes["id"].Value) == ID)
						nd.Attributes["parentid"].Value = pID.ToString();
				}
				targetRet.pID = pID;
				return;
			}
			for (int i = 0; i < targetRet.Childs.Length; i++)
			{
				ModifyParent(targetRet.Childs[i], ID, pID);
			}
		}
		
		public void CheckOriginalOverlap()
		{
			// Visits the deepest level first, and each level from its last container back.
			for (int i = ControlsArray.Count-1; i >= 0; i--)
			{
				for (int j = ((ArrayList)ControlsArray[i]).Count - 1; j >= 0; j--)
				{
					((ControlClass)((ArrayList)ControlsArray[i])[j]).CheckOrigOverlap();
				}
			}
		}

		/// <summary>
		/// Adds one ControlClass container for targetRet at this depth. Each child becomes an
		/// aControl in that container, and children that have their own children also recurse one
		/// depth lower.
		/// </summary>
		public void FillControlsArray(LPXLayoutNode targetRet, int level, int pID)
		{
			// Depth grows by one per call, so at most one new level list is needed.
			if (ControlsArray.Count <= level)
				ControlsArray.Add(new ArrayList());

			((ArrayList)ControlsArray[level]).Add(new ControlClass(targetRet.ID, pID, targetRet.Position.Y, targetRet.Position.X, targetRet.Size.Height, targetRet.Size.Width));

			for (int i = 0; i < targetRet.Childs.Length; i++)
			{
				if (targetRet.Childs[i].Childs.Length > 0)
				{
					// The pID handed down is the index of targetRet's container in its level list,
					// not a token id. It is still the last entry because recursion only adds to
					// deeper levels.
					FillControlsArray(targetRet.Childs[i], level + 1, ((ArrayList)ControlsArray[level]).Count - 1);
				}
				aControl tempControl;
				// Children of the root keep their stored coordinates. Deeper children are made
				// relative to their container, for example X 120 inside a container at X 100 gives
				// 20.
				if (level == 0)
				{
					tempControl = new aControl(
						targetRet.Childs[i].ID,
						targetRet.Childs[i].pID,
						targetRet.Childs[i].Position.X,
						targetRet.Childs[i].Position.Y,
						targetRet.Childs[i].Size.Width,
						targetRet.Childs[i].Size.Height,
						targetRet.Childs[i].OptimalSize.Width,
						targetRet.Childs[i].OptimalSize.Height);
				}
				else
				{
					tempControl = new aControl(
						targetRet.Childs[i].ID,
						targetRet.Childs[i].pID,
						(targetRet.Childs[i].Position.X - targetRet.Position.X),
						(targetRet.Childs[i].Position.Y - targetRet.Position.Y),
						targetRet.Childs[i].Size.Width,
						targetRet.Childs[i].Size.Height,
						targetRet.Childs[i].OptimalSize.Width,
						targetRet.Childs[i].OptimalSize.Height);
				}
				// Controls starting beyond the root's size are flagged: with a root 200 high, a
				// child with Top 210 gets Ignore. Deeper children compare their relative
				// coordinates with the root's size.
				if ((tempControl.Top >= ((ControlClass)(((ArrayList)ControlsArray[0])[0])).Height) || (tempControl.Left >= ((ControlClass)(((ArrayList)ControlsArray[0])[0])).Width))
					tempControl.Ignore = true;
				((ControlClass)(((ArrayList)ControlsArray[level])[((ArrayList)ControlsArray[level]).Count - 1])).AddToList(tempControl);
			}
		}

		/// <summary>
		/// Resizes and re-lays every container from the deepest level upward, then keeps the result
		/// only if the unused area hasn't grown by more than UnusedAreaGrowth percentage points.
		/// </summary>
		public void RelayControlsArray()
		{
			int badUnusedArea = 0;	// The next Relayout can be used to Check
			int goodUnusedArea = 0;	// if it actually improves the situation

			// Calculate "badUnusedArea"
			for (int i = ControlsArray.Count - 1; i >= 0; i--)
			{
				for (int j = ((ArrayList)ControlsArray[i]).Count - 1; j >= 0; j--)
				{
					((ControlClass)((ArrayList)ControlsArray[i])[j]).StoreDefaultValues();
					// Defaults are saved before any change so that RestoreDefaultValues can undo
					// the whole pass.
					badUnusedArea += ((ControlClass)((ArrayList)ControlsArray[i])[j]).UnusedPixels();
				}
			}
			if (((ArrayList)ControlsArray[0])[0] != null)
			{
				// Unused area as an integer percentage of the root: 6000 pixels in a 200 by 300
				// root gives 600000/200/300 = 10.
				badUnusedArea = (badUnusedArea * 100) / ((ControlClass)(((ArrayList)ControlsArray[0])[0])).Height / ((ControlClass)(((ArrayList)ControlsArray[0])[0])).Width;
			}
			else
			{
				badUnusedArea = 0;
			}

			// Deepest first, so each nested container is resized before its parent's ReLay places
			// it.
			for (int i = ControlsArray.Count - 1; i >= 0; i--)
			{
				for (int j = ((ArrayList)ControlsArray[i]).Count - 1; j >= 0; j--)
				{
					((ControlClass)((ArrayList)ControlsArray[i])[j]).Resize();
					((ControlClass)((ArrayList)ControlsArray[i])[j]).ReLay();
					if (i > 0)
					{
						// GetPID() indexes the parent's container in the level above. The matching
						// aControl there gets this container's new size through Modify.
						for (int o = 0; o < ((ControlClass)(((ArrayList)ControlsArray[i - 1])[((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetPID()])).ControlList.Count; o++)
						{
							for (int h = 0; h < ((ArrayList)((ControlClass)(((ArrayList)ControlsArray[i - 1])[((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetPID()])).ControlList[o]).Count; h++)
							{
								if ((((ArrayList)((ControlClass)(((ArrayList)ControlsArray[i - 1])[((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetPID()])).ControlList[o])[h] != null)
									&& (((aControl)((ArrayList)((ControlClass)(((ArrayList)ControlsArray[i - 1])[((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetPID()])).ControlList[o])[h]).ID == ((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetID()))
								{
									((aControl)((ArrayList)((ControlClass)(((ArrayList)ControlsArray[i - 1])[((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetPID()])).ControlList[o])[h]).Modify(((ControlClass)(((ArrayList)ControlsArray[i])[j])).Width, ((ControlClass)(((ArrayList)ControlsArray[i])[j])).Height);
								}
							}
						}
					}
				}
			}

			// Copies the position and size that the parent assigned back into each nested
			// container.
			for (int i = ControlsArray.Count - 1; i >= 0; i--)
			{
				for (int j = ((ArrayList)ControlsArray[i]).Count - 1; j >= 0; j--)
				{
					if (i > 0)
					{
						for (int o = 0; o < ((ControlClass)(((ArrayList)ControlsArray[i - 1])[((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetPID()])).ControlList.Count; o++)
						{
							for (int h = 0; h < ((ArrayList)((ControlClass)(((ArrayList)ControlsArray[i - 1])[((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetPID()])).ControlList[o]).Count; h++)
							{
								if ((((ArrayList)((ControlClass)(((ArrayList)ControlsArray[i - 1])[((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetPID()])).ControlList[o])[h] != null)
									&& (((aControl)((ArrayList)((ControlClass)(((ArrayList)ControlsArray[i - 1])[((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetPID()])).ControlList[o])[h]).ID == ((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetID()))
								{
									((ControlClass)(((ArrayList)ControlsArray[i])[j])).Top = ((aControl)((ArrayList)((ControlClass)(((ArrayList)ControlsArray[i - 1])[((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetPID()])).ControlList[o])[h]).Top;
									((ControlClass)(((ArrayList)ControlsArray[i])[j])).Height = ((aControl)((ArrayList)((ControlClass)(((ArrayList)ControlsArray[i - 1])[((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetPID()])).ControlList[o])[h]).Height;
									((ControlClass)(((ArrayList)ControlsArray[i])[j])).Left = ((aControl)((ArrayList)((ControlClass)(((ArrayList)ControlsArray[i - 1])[((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetPID()])).ControlList[o])[h]).Left;
									((ControlClass)(((ArrayList)ControlsArray[i])[j])).Width = ((aControl)((ArrayList)((ControlClass)(((ArrayList)ControlsArray[i - 1])[((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetPID()])).ControlList[o])[h]).Width;
								}
							}
						}
					}
				}
			}
			// Uses the root's width and height as the bounds for controls flagged as Ignore.
			if (((ArrayList)ControlsArray[0])[0] != null)
			{
				for (int i = ControlsArray.Count - 1; i >= 0; i--)
				{
					for (int j = ((ArrayList)ControlsArray[i]).Count - 1; j >= 0; j--)
					{
						((ControlClass)(((ArrayList)ControlsArray[i])[j])).PlaceIgnoredOut(((ControlClass)(((ArrayList)ControlsArray[0])[0])).Width, ((ControlClass)(((ArrayList)ControlsArray[0])[0])).Height);
					}
				}
			}
			// Calculate "goodUnusedArea"
			for (int i = ControlsArray.Count - 1; i >= 0; i--)
			{
				for (int j = ((ArrayList)ControlsArray[i]).Count - 1; j >= 0; j--)
				{
					goodUnusedArea += ((ControlClass)(((ArrayList)ControlsArray[i])[j])).UnusedPixels();
				}
			}
			if (((ArrayList)ControlsArray[0])[0] != null)
			{
				goodUnusedArea = (goodUnusedArea * 100) / ((ControlClass)(((ArrayList)ControlsArray[0])[0])).Height / ((ControlClass)(((ArrayList)ControlsArray[0])[0])).Width;
			}
			else
			{
				goodUnusedArea = 0;
			}
			// Example: bad 10, good 25, UnusedAreaGrowth 10 gives 15 > 10, so every container
			// reverts to its stored defaults.
			if (goodUnusedArea - badUnusedArea > AutoLayoutLib.UnusedAreaGrowth)
			{
				for (int i = ControlsArray.Count - 1; i >= 0; i--)
				{
					for (int j = ((ArrayList)ControlsArray[i]).Count - 1; j >= 0; j--)
					{
						((ControlClass)(((ArrayList)ControlsArray[i])[j])).RestoreDefaultValues();
					}
				}
			}
		}

		/// <summary>
		/// Visits every token in the whole document and writes a modified layout copied from the
		/// token's last child, with position "left,top" and size "height,width" in the order
		/// CreateLayoutNode reads.
		/// </summary>
		public void WriteOut()
		{
			XmlNodeList nodes = _doc.GetElementsByTagName("token");
			foreach (XmlNode nd in nodes)
			{
				aControl tempControl = FindInControlsArray(int.Parse(nd.Attributes["id"].Value));
				// A leaf control with no modified element yet gets one, with its relative position
				// converted to absolute first.
				if (tempControl != null && nd.LastChild.Name != "modified")
				{
					tempControl.Top = FixTop(tempControl);
					tempControl.Left = FixLeft(tempControl);

					XmlNodeList tempNodes = nd.LastChild.ChildNodes;
					XmlNode insert = _doc.CreateNode(XmlNodeType.Element, "modified", null);
					foreach (XmlNode tempNode in tempNodes)
					{
						insert.AppendChild(tempNode.Clone());
					}
					insert.FirstChild.Attributes.GetNamedItem("position").Value = tempControl.Left.ToString() + "," + tempControl.Top.ToString();
					insert.FirstChild.Attributes.GetNamedItem("size").Value = tempControl.Height.ToString() + "," + tempControl.Width.ToString();
					nd.AppendChild(insert);
				}
				else if (tempControl == null && nd.LastChild.Name != "modified")
				{
					// Tokens that aren't leaves, such as containers, look up their container; if
					// none matches, the modified element is a plain copy of the last child.
					tempControl = FindControlClass(int.Parse(nd.Attributes["id"].Value));
					XmlNodeList tempNodes = nd.LastChild.ChildNodes;
					XmlNode insert = _doc.CreateNode(XmlNodeType.Element, "modified", null);
					foreach (XmlNode tempNode in tempNodes)
					{
						insert.AppendChild(tempNode.Clone());
					}
					if (tempControl != null)
					{
						insert.FirstChild.Attributes.GetNamedItem("position").Value = tempControl.Left.ToString() + "," + tempControl.Top.ToString();
						insert.FirstChild.Attributes.GetNamedItem("size").Value = tempControl.Height.ToString() + "," + tempControl.Width.ToString();
					}

					nd.AppendChild(insert);
				}
				else if (tempControl != null && nd.LastChild.Name == "modified")
				{
					// A modified element already exists, so its first child is updated in place.
					tempControl.Top = FixTop(tempControl);
					tempControl.Left = FixLeft(tempControl);
					nd.LastChild.FirstChild.Attributes.GetNamedItem("position").Value = tempControl.Left.ToString() + "," + tempControl.Top.ToString();
					nd.LastChild.FirstChild.Attributes.GetNamedItem("size").Value = tempControl.Height.ToString() + "," + tempControl.Width.ToString();
				}
			}
			try
			{
				// Saves to _filename and reloads; any failure only shows a message box.
				_doc.Save(_filename);
				_doc.Load(_filename);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		/// Returns the first aControl with this ID, searching depth 0 down through each level's
		/// containers in order, or null.
		/// </summary>
		public aControl FindInControlsArray(int ID)
		{
			aControl retControl = null;
			for (int i = 0; i < ControlsArray.Count; i++)
			{
				for (int j = 0; j < ((ArrayList)ControlsArray[i]).Count; j++)
				{
					retControl = null;
					retControl = ((ControlClass)(((ArrayList)ControlsArray[i])[j])).FindInControlList(ID);
					if (retControl != null)
						return retControl;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns a new aControl copied from the container whose ID matches, with optimal sizes 0.
		/// For nested containers pID is turned from a level index into the parent container's ID;
		/// for the root it stays -1.
		/// </summary>
		public aControl FindControlClass(int ID)
		{
			aControl retControl = null;
			for (int i = 0; i < ControlsArray.Count; i++)
			{
				for (int j = 0; j < ((ArrayList)ControlsArray[i]).Count; j++)
				{
					retControl = null;
					if (((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetID() == ID)
					{
						if (i > 0)
						{
							retControl = new aControl(
								((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetID(),
								((ControlClass)(((ArrayList)ControlsArray[i - 1])[((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetPID()])).GetID(),
								((ControlClass)(((ArrayList)ControlsArray[i])[j])).Left,
								((ControlClass)(((ArrayList)ControlsArray[i])[j])).Top,
								((ControlClass)(((ArrayList)ControlsArray[i])[j])).Width,
								((ControlClass)(((ArrayList)ControlsArray[i])[j])).Height, 0, 0);
						}
						else
						{
							retControl = new aControl(
								((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetID(),
								((ControlClass)(((ArrayList)ControlsArray[i])[j])).GetPID(),
								((ControlClass)(((ArrayList)ControlsArray[i])[j])).Left,
								((ControlClass)(((ArrayList)ControlsArray[i])[j])).Top,
								((ControlClass)(((ArrayList)ControlsArray[i])[j])).Width,
								((ControlClass)(((ArrayList)ControlsArray[i])[j])).Height, 0, 0);
						}
					}
					if (retControl != null)
						return retControl;
				}
			}
			return null;
		}

		/// <summary>
		/// Adds up Top along the container chain until reaching pID -1 or an unknown id. A control
		/// at Top 15 inside a level-one container at Top 40 returns 55, because the root
		/// contributes 0.
		/// </summary>
		public int FixTop(aControl temp)
		{
			if (temp == null || temp.pID == -1)
			{
				return 0;
			}
			aControl parentControl = FindControlClass(temp.pID);
			return (temp.Top + FixTop(parentControl));
		}

		public int FixLeft(aControl temp)
		{
			if (temp == null || temp.pID == -1)
			{
				return 0;
			}
			aControl parentControl = FindControlClass(temp.pID);
			return (temp.Left + FixLeft(parentControl));
		}

		public string WriteOutToString()
		{
			string ret;
			// If the document has an XML declaration, saving to a StringWriter writes its encoding
			// as utf-16.
			System.IO.StringWriter xmlSW = new System.IO.StringWriter();
			_doc.Save(xmlSW);
			ret = xmlSW.ToString();
			return ret;
		}
	}
}
