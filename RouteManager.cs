/*
 * Keeps an in-memory list of routes and stores each route as an XML-serialized file in a routes
 * folder under application data. Loading deserializes a file, calls FixupRoutePoints and appends
 * the result to the shared list. Saving writes each route to a file named from its sanitized route
 * name. Save, SaveNew and RouteFiles create the folder when it is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Zenterex.Mobile.WhereAmI
{
    public static class RouteManager
    {
        static List<Route> routes = new List<Route>();
        public static string appDataDirectory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"wami\Routes");
        public static string routeFileExtension = ".txt";

        public static void LoadAllRoutes()
        {
            // Cleared first so that reloading does not duplicate routes. Every file in the folder
            // is read, whatever its extension.
            routes.Clear();

            foreach (string file in RouteFiles)
            {
                LoadRoute(file);
            }
        }

        public static void Save()
        {
            if (!Directory.Exists(appDataDirectory))
            {
                Directory.CreateDirectory(appDataDirectory);
            }

            foreach (Route route in routes)
            {
                // Routes whose names sanitize to the same text share one file, and the last one
                // written wins.
                Save(route, CreateRouteFileName(route));
            }
        }

        /// <summary>
        /// Overwrites any file at routeFileName and does not add the route to the in-memory list.
        /// </summary>
        public static void Save(Route route, string routeFileName)
        {
            using (StreamWriter routeStreamWriter = new StreamWriter(routeFileName))
            {
                XmlSerializer routeSerializer = new XmlSerializer(typeof(Route));
                routeSerializer.Serialize(routeStreamWriter, route);
            }
        }

        public static void SaveNew(Route route)
        {
            if (!Directory.Exists(appDataDirectory))
            {
                Directory.CreateDirectory(appDataDirectory);
            }

            string routeFileName = CreateRouteFileName(route);
            if (File.Exists(routeFileName))
            {
                var baseName = Path.Combine(Path.GetDirectoryName(routeFileName), Path.GetFileNameWithoutExtension(routeFileName));
                var extension = Path.GetExtension(routeFileName);
                // An existing file is kept by appending the current time to the new name. A second
                // clash within the same second overwrites.
                routeFileName = baseName + " " + DateTime.Now.ToString("dd-MM-yy HH-mm-ss") + extension;
            }

            Save(route, routeFileName);
        }

        public static Route LoadRoute(string fileName)
        {
            // A bare file name is resolved inside the routes folder. Paths with a directory part,
            // such as those from RouteFiles, are used as given.
            if (string.IsNullOrEmpty(Path.GetDirectoryName(fileName)))
            {
                fileName = Path.Combine(appDataDirectory, fileName);
            }

            using (StreamReader routeStreamReader = new StreamReader(fileName))
            {
                XmlSerializer routeSerializer = new XmlSerializer(typeof(Route));
                Route route = (Route)routeSerializer.Deserialize(routeStreamReader);
                route.FixupRoutePoints();
                // Each call appends, so loading the same file twice lists the route twice.
                routes.Add(route);
                return route;
            }
        }

        public static IEnumerable<string> RouteNames
        {
            get
            {
                foreach (string routeFile in RouteFiles)
                {
                    yield return Path.GetFileNameWithoutExtension(routeFile);
                }
            }
        }

        public static IEnumerable<string> RouteFiles
        {
            get
            {
                if (!Directory.Exists(appDataDirectory))
                {
                    Directory.CreateDirectory(appDataDirectory);
                }
                
                // Returns full paths. RouteNames strips the folder and extension and reads the
                // folder only when it is enumerated.
                return Directory.GetFiles(appDataDirectory);                
            }
        }

        public static Route LoadRouteByName(string routeName)
        {
            // Route-Home becomes Route-Home.txt. A name that already contains a dot has its last
            // part replaced, so Route-A.B becomes Route-A.txt.
            return LoadRoute(Path.ChangeExtension(routeName, routeFileExtension));
        }

        public static IEnumerable<Route> Routes
        {
            get { return routes; }
        }

        public static void AddRoute(Route route)
        {
            routes.Add(route);
        }

        #region Helper methods
               
        /// <summary>
        /// Strips every character that is not a word character, digit or whitespace, so "Home -&gt;
        /// Work!" becomes "Home  Work" and the file is named "Route-Home  Work.txt".
        /// </summary>
        static Regex excludeAlphaNumeralsRegex = new Regex(@"[^\w\d\s]");
        static string Sanitize(string name)
        {
            return excludeAlphaNumeralsRegex.Replace(name, "");
        }

        static string CreateRouteFileName(Route route)
        {
            return Path.Combine(appDataDirectory, string.Format(CultureInfo.InvariantCulture,
                "Route-{0}.txt", Sanitize(route.Name)));
        }
        #endregion
    }
}
