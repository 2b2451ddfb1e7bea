/*
 * Builds a Ceaf query for a named table from two XML sources: the table-structure document
 * supplies the base cq:Query and the list of columns, and the user's personalisation document
 * decides which non-field columns get definitions and which filter group applies. The public
 * overloads differ only in passing a filter group name, an explicit filter array, or neither into
 * _getTableQuery. _getTableQuery validates its input, creates the query through
 * CeafManagers.QueryManager, adds column definitions, then hands off to _addTableQueryFilters.
 * Every definition and filter goes to the one object type named by the table's objType attribute.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using log4net;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Providers
{
  public static class CeafTableQueryUtil
  {
    /// <summary>
    /// Applies the personalisation's default filter group for the organization.
    /// </summary>
    public static ICeafQuery GetTableQuery( string tableName, Guid organizationId, Guid parentId, XPathNavigator tableStructureNavigator, 
      XPathNavigator tablePersonalizationNavigator )
    {
      return _getTableQuery( tableName, organizationId, parentId, tableStructureNavigator, tablePersonalizationNavigator, null, null );
    }

    /// <summary>
    /// Selects the personalisation filter group whose name attribute equals filterName instead of
    /// the default group.
    /// </summary>
    public static ICeafQuery GetTableQuery( string tableName, Guid organizationId, Guid parentId, XPathNavigator tableStructureNavigator, 
      XPathNavigator tablePersonalizationNavigator, string filterName )
    {
      return _getTableQuery( tableName, organizationId, parentId, tableStructureNavigator, tablePersonalizationNavigator, filterName, null );
    }

    /// <summary>
    /// A non-empty filters array replaces any personalised filter group, while a null or empty
    /// array falls back to the default group.
    /// </summary>
    public static ICeafQuery GetTableQuery( string tableName, Guid organizationId, Guid parentId, XPathNavigator tableStructureNavigator,
      XPathNavigator tablePersonalizationNavigator, ICeafQueryFilterBase[] filters )
    {
      return _getTableQuery( tableName, organizationId, parentId, tableStructureNavigator, tablePersonalizationNavigator, null, filters );
    }

    private static ICeafQuery _getTableQuery( string tableName, Guid organizationId, Guid parentId, XPathNavigator tableStructureNavigator,
      XPathNavigator tablePersonalizationNavigator, string filterName, ICeafQueryFilterBase[] filters )
    {
      // An empty string is rejected as well, and is reported as an ArgumentNullException.
      if( string.IsNullOrEmpty( tableName ) )
      {
        throw new ArgumentNullException( "tableName" );
      }

      // Guid.Empty is treated as a missing id for both organizationId and parentId.
      if( organizationId.Equals( Guid.Empty ) )
      {
        throw new ArgumentNullException( "organizationId" );
      }

      if( parentId.Equals( Guid.Empty ) )
      {
        throw new ArgumentNullException( "parentId" );
      }

      //get the navigator for the table
      XPathNavigator tableNavigator = tableStructureNavigator.SelectSingleNode( string.Format( CultureInfo.InvariantCulture, "//Table[@name='{0}']", tableName ) );
      // Both lookups take the first Table element anywhere in their document whose name attribute
      // equals tableName; the personalised one is the context for the later Col and Filters paths.
      XPathNavigator userTablePersonalizationNav = tablePersonalizationNavigator.SelectSingleNode( string.Format( CultureInfo.InvariantCulture, "//Table[@name='{0}']", tableName ) );

      //get the objecttype for the query
      string objectType = tableNavigator.GetAttribute( "objType", string.Empty );

      //get the table query xml - its misnamed - its the base query with *all* object types defined
      var namespaceManager = new XmlNamespaceManager( tableNavigator.NameTable );
      // The cq prefix must be bound to this namespace URI for the cq:Query step to match the base
      // query element.
      namespaceManager.AddNamespace( "cq", "http://schemas.garletor.com/2008/CeafQuery" );
      XPathNodeIterator queryIterator = tableNavigator.Select( string.Format( CultureInfo.InvariantCulture, "cq:Query", tableName ), namespaceManager );
      // Exactly one base query element is required, so none or several fail before any query is
      // created.
      if( queryIterator.Count != 1 )
      {
        throw new InvalidOperationException( "could not locate base query for table." );
      }

      //create query
      ICeafQuery query = null;
      // Given the count check, this runs exactly once and parses the query from the element's full
      // outer XML.
      while( queryIterator.MoveNext() )
      {
        query = CeafManagers.QueryManager.CreateQuery( queryIterator.Current.OuterXml );
      }

      //add definitions based on columns within table query
      //get columns within query - may not be all the fields
      queryIterator = tableNavigator.SelectChildren( "Col", string.Empty );
      // Only direct Col children of the table element count toward this minimum.
      if( queryIterator.Count < 1 )
      {
        throw new InvalidOperationException( "a table must have at least 1 column." );
      }

      while( queryIterator.MoveNext() )
      {
        string colName = queryIterator.Current.GetAttribute( "name", string.Empty );
        // Any non-empty isField attribute marks the column as a field, and fields get no
        // definition here.
        bool isField = ( !string.IsNullOrEmpty( queryIterator.Current.GetAttribute( "isField", string.Empty ) ) );

        //add if not a field and if in user personalised columns
        if( !isField )
        {
          // The personalised Table must hold exactly one Col with this name; with zero or with
          // duplicates the column is left without a definition.
          if( userTablePersonalizationNav.Select( string.Format( CultureInfo.InvariantCulture, "Col[@name='{0}']", colName ) ).Count == 1 )
          {
            ( ( ICeafObjectTypeBase )query.ObjectTypes[objectType] ).AddDefinition( colName );
          }
        }
      }

      //add filters given
      _addTableQueryFilters( query, objectType, userTablePersonalizationNav, organizationId, filterName, filters );

      // By now the query carries the personalised column definitions and the chosen filters.
      return query;
    }

    /// <summary>
    /// Filters come from exactly one source: the explicit array if it has entries, otherwise the
    /// personalised filter group for the organization.
    /// </summary>
    private static void _addTableQueryFilters( ICeafQuery query, string objectType, XPathNavigator userTablePersonalizationNav, Guid organizationId, string filterName, ICeafQueryFilterBase[] filters )
    {
      if( query == null )
      {
        throw new ArgumentNullException( "query" );
      }

      if( string.IsNullOrEmpty( objectType ) )
      {
        throw new ArgumentNullException( "objectType" );
      }

      //check for filters and apply
      if( filters != null && filters.Length > 0 )
      {
        // Each filter is added to the same object type, and the return skips the personalised
        // filter groups entirely.
        foreach( ICeafQueryFilterBase filter in filters )
        {
          query.ObjectTypes[objectType].AddFilter( filter );
        }

        //exit
        return;
      }

      //get filter(s)
      string filterPath;
      // The guid is written in its default hyphenated form and upper-cased, so the Org guid
      // attribute in the personalisation must use upper-case hex to match.
      if( string.IsNullOrEmpty( filterName ) )
      {
        filterPath = string.Format( CultureInfo.InvariantCulture, "Filters/Org[@guid='{0}']/FilterGroup[@default]", organizationId.ToString().ToUpper( CultureInfo.InvariantCulture ) );
      }
      else
      {
        filterPath = string.Format( CultureInfo.InvariantCulture, "Filters/Org[@guid='{0}']/FilterGroup[@name = '{1}']", organizationId.ToString().ToUpper( CultureInfo.InvariantCulture ), filterName );
      }
      // The path is relative to the personalised Table element found earlier.
      XPathNodeIterator filterGroupIterator = userTablePersonalizationNav.Select( filterPath );

      //check
      if( filterGroupIterator.Count == 1 )
      {
        // The count check allows only one group; with no match or several matches no filter is
        // added.
        while( filterGroupIterator.MoveNext() )
        {
          XPathNodeIterator filterIterator = filterGroupIterator.Current.SelectChildren( XPathNodeType.Element );
          while( filterIterator.MoveNext() )
          {
            // Each child element is dispatched by its local name, and all types except dateFilter
            // pass their outer XML to the matching QueryManager factory.
            switch( filterIterator.Current.LocalName )
            {
              case "stringFilter":
                {
                  query.ObjectTypes[objectType].AddFilter( CeafManagers.QueryManager.CreateStringFilter( filterIterator.Current.OuterXml ) );
                  break;
                }

              case "integerFilter":
                {
                  query.ObjectTypes[objectType].AddFilter( CeafManagers.QueryManager.CreateIntegerFilter( filterIterator.Current.OuterXml ) );
                  break;
                }

              case "relatedObjectFilter":
                {
                  query.ObjectTypes[objectType].AddFilter( CeafManagers.QueryManager.CreateRelatedObjectFilter( filterIterator.Current.OuterXml ) );
                  break;
                }

              case "picklistFilter":
                {
                  query.ObjectTypes[objectType].AddFilter( CeafManagers.QueryManager.CreatePickListFilter( filterIterator.Current.OuterXml ) );
                  break;
                }

              case "bitFilter":
                {
                  query.ObjectTypes[objectType].AddFilter( CeafManagers.QueryManager.CreateBooleanFilter( filterIterator.Current.OuterXml ) );
                  break;
                }

              case "dateFilter":
                {
                  // defName names the definition being filtered, and range picks the two bounds
                  // computed below.
                  string defName = filterIterator.Current.GetAttribute( "defName", string.Empty );
                  string range = filterIterator.Current.GetAttribute( "range", string.Empty );

                  //determine date range based on present options...  
                  DateTime toDate;
                  DateTime fromDate;

                  switch( range )
                  {
                    // For example, TODAY gives toDate as today at midnight and fromDate as
                    // tomorrow at midnight, and both go to CreateDateFilter in that order.
                    case "TODAY":
                      toDate = DateTime.Today;
                      fromDate = DateTime.Today.AddDays( 1 );
                      break;

                    case "YESTERDAY":
                      fromDate = DateTime.Today;
                      toDate = DateTime.Today.AddDays( -1 );
                      break;

                    // DayOfWeek counts from Sunday as 0, so on a Wednesday toDate is today minus 3
                    // days (Sunday) and fromDate is tomorrow.
                    case "THIS WEEK":
                      fromDate = DateTime.Today.AddDays( 1 );
                      toDate = DateTime.Today.AddDays( -Convert.ToInt32( DateTime.Today.DayOfWeek, CultureInfo.InvariantCulture ) );
                      break;

                    case "LAST WEEK":
                      // On a Wednesday, fromDate is this week's Sunday and toDate is the Sunday
                      // seven days earlier.
                      fromDate = DateTime.Today.AddDays( -Convert.ToInt32( DateTime.Today.DayOfWeek, CultureInfo.InvariantCulture ) );
                      toDate = fromDate.AddDays( -7 );
                      break;

                    case "THIS MONTH":
                      toDate = new DateTime( DateTime.Today.Year, DateTime.Today.Month, 1 );
                      fromDate = DateTime.Today.AddDays( 1 );
                      break;

                    case "LAST MONTH":
                      // January wraps to the previous year: toDate becomes 1 December of last year
                      // and fromDate becomes 1 January of this year.
                      if( DateTime.Today.Month > 1 )
                      {
                        toDate = new DateTime( DateTime.Today.Year, DateTime.Today.Month - 1, 1 );
                        fromDate = new DateTime( DateTime.Today.Year, DateTime.Today.Month, 1 );
                      }
                      else
                      {
                        toDate = new DateTime( DateTime.Today.Year - 1, 12, 1 );
                        fromDate = new DateTime( DateTime.Today.Year, 1, 1 );
                      }
                      break;

                    case "THIS YEAR":
                      toDate = new DateTime( DateTime.Today.Year, 1, 1 );
                      fromDate = DateTime.Today.AddDays( 1 );
                      break;

                    case "LAST YEAR":
                      toDate = new DateTime( DateTime.Today.Year - 1, 1, 1 );
                      fromDate = new DateTime( DateTime.Today.Year, 1, 1 );
                      break;

                    // Range values are matched exactly and case-sensitively, and any other value
                    // throws with that value as the message.
                    default:
                      throw new NotImplementedException( filterIterator.Current.GetAttribute( "range", string.Empty ) );
                  }

                  //create query
                  query.ObjectTypes[objectType].AddFilter( CeafManagers.QueryManager.CreateDateFilter( defName, toDate, fromDate ) );
                  break;
                }

              // An unknown element name throws with that name, after filters from earlier siblings
              // have already been added to the query.
              default:
                {
                  throw new NotImplementedException( filterIterator.Current.LocalName );
                }
            }
          }
        }
      }
    }

    private static readonly ILog _log = LogManager.GetLogger( typeof( CeafTableQueryUtil ) );
  }
}
