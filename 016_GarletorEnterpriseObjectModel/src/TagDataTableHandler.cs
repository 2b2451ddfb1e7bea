/*
 * Both conversion methods throw NotImplementedException as soon as they are called, before the
 * reader or any other argument is touched, so this handler cannot turn tag table data into XML or
 * into the object model.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Xml;

using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
	internal class TagDataTableHandler : ICeafDataTableHandler
	{
		#region ICeafDataTableHandler Members

		public void ToXml(DbDataReader reader, XmlDocument genericXmlDoc, Dictionary<Int32, XmlNode> tmpObjectMap, XmlNamespaceManager nsmgr)
		{
			throw new System.NotImplementedException("The method or operation is not implemented.");
		}

		public void ToObjectModel(DbDataReader reader, ICeafObjectCollection collection, Dictionary<Int32, ICeafObject> tmpObjectMap)
		{
			throw new System.NotImplementedException("The method or operation is not implemented.");
		}

		#endregion
	}
}
