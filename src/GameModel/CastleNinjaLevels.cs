/*
 * Builds Level objects from per-level XML files. GetLevel turns a level number into a content
 * path. GetLevelFromXmlFile then reads the root level element's attributes, its tiles text and its
 * gameObjects children into a new Level. Passwords holds one entry per level, and the title screen
 * reads index i as level i+1. MaxLevel equals that count.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using CastleNinja.GameModel.GameObjects;
using Microsoft.Xna.Framework;
using CastleNinja.Utils;

namespace CastleNinja.GameModel
{
    public static class CastleNinjaLevels
    {
        public const int MaxLevel = 20;

        /// <summary>
        /// Every attribute read here is required. A missing one makes .Value throw a
        /// NullReferenceException, and a non-integer coordinate or count makes Int32.Parse throw a
        /// FormatException. SkyOverlayContentName is not read, so it stays null.
        /// </summary>
        public static Level GetLevelFromXmlFile(string xmlFile)
        {
            XDocument doc = XDocument.Load(xmlFile);

            Level level = new Level();
            level.TitleContentName = doc.Element("level").Attribute("titleContentName").Value;
            level.GroundOverlayContentName = doc.Element("level").Attribute("groundOverlayContentName").Value;
            level.StartLocation = new Vector2(Int32.Parse(doc.Element("level").Attribute("startX").Value), Int32.Parse(doc.Element("level").Attribute("startY").Value));
            level.CannonRotations = Int32.Parse(doc.Element("level").Attribute("cannonRotations").Value);
            level.Tiles = doc.Element("level").Element("tiles").Value.To2DIntArray();
            level.InitialGemCount = Int32.Parse(doc.Element("level").Attribute("initialGemCount").Value);
            // Three queries over the same object elements pick out cannons, bricks and diamonds by
            // their type attribute, and elements with any other type are dropped. Union keeps all
            // of them because each is a new instance and GameObject does not override Equals. The
            // list therefore holds every cannon first, then bricks, then diamonds, in document
            // order within each group.
            level.GameObjects = ((from objectElement in doc.Element("level").Element("gameObjects").Elements("object")
                where objectElement.Attribute("type").Value == "cannon"
                select new CannonObject
                           {
                               // Direction names are matched ignoring case, so "left" and "Left"
                               // both parse, and an unknown name throws ArgumentException. Setting
                               // Direction here also selects the cannon's idle animation.
                               Direction =
                                   (Direction) Enum.Parse(typeof (Direction), objectElement.Attribute("direction").Value, true),
                               Location =
                                   new Vector2(Int32.Parse(objectElement.Attribute("x").Value),
                                               Int32.Parse(objectElement.Attribute("y").Value))
                           } as GameObject).Union(
                                                   from objectElement in
                                                       doc.Element("level").Element("gameObjects").Elements("object")
                                                   where objectElement.Attribute("type").Value == "brick"
                                                   select new BrickObject
                                                              {
                                                                  Location =
                                                                      new Vector2(
                                                                      Int32.Parse(objectElement.Attribute("x").Value),
                                                                      Int32.Parse(objectElement.Attribute("y").Value))
                                                              }).Union(
                                  from objectElement in doc.Element("level").Element("gameObjects").Elements("object")
                                  where objectElement.Attribute("type").Value == "diamond"
                                  select new DiamondObject()
                                             {
                                                 Location =
                                                     new Vector2(Int32.Parse(objectElement.Attribute("x").Value),
                                                                 Int32.Parse(objectElement.Attribute("y").Value))
                                             })).ToList(
                                    );

            return level;
        }

        /// <summary>
        /// The level number is padded to two digits, so level 3 reads
        /// Content/LevelData/Level03.xml.
        /// </summary>
        public static Level GetLevel(int level)
        {
            // No range check is made, and a number above 99 yields three digits, e.g.
            // Level100.xml.
            return GetLevelFromXmlFile(String.Format("Content/LevelData/Level{0:00}.xml", level));
        }

        public static string[] Passwords = new[]{
            "CHUGUN", "DUBINA", "CHMO", //  1-3
            "KOZLIK", "OSEL", "NAXAL", //    4-6
            "LOKH", "DURAK", "INDYUK", //  7-9
            "LESHIY", "ZANUDA", "MYMRA", // 10-12
            "BUKA", "BABAYAGA", "KOSHEI", // 13-15
            "SWINYA", "VEDMA", "GADUKA", // 16-18
            "TUPICA", "KIKIMORA"}; // 19-20
    }
}
