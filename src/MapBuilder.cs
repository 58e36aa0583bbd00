/*
 * Builds a playable stage from an EtapeData record and a map prefab. CreateMap instantiates the
 * prefab and loads the tk2d sprite collections picked from the environment type. It then reads the
 * road tile row from an XML text asset under Resources and lays out road sprites, gates,
 * background, sky and foreground decoration on the Map component. Road building runs in a fixed
 * order: peaks are flattened, each tile is classified against its neighbour, height is summed tile
 * by tile, and runs of flat tiles are merged into one tiled sprite that gets random decoration.
 * Gates come after the road because they read the stored road heights and types and clear nearby
 * decoration. Decoration during road building uses a seed equal to the map length, so the same
 * track data gives the same layout.
 */
using System;
using System.IO;
using UnityEngine;
using System.Xml;

/// <summary>
/// Stateless builder: every method takes the Map, changes it in place and hands it back, so the
/// order of calls in CreateMap decides which data already exists.
/// </summary>
public static class MapBuilder
{
    /// <summary>
    /// Z depth for each layer, from the sky at 130000 down to the first plane at 900; cyclists sit
    /// at 2000, between the left-side and right-side decoration.
    /// </summary>
    public const float MAP_LAYER_ORDER_BACKGROUND_SKY = 130000f;
	public const float MAP_LAYER_ORDER_BACKGROUND = 129000f;
	public const float MAP_LAYER_ORDER_ROAD = 125000f;

	public const float MAP_LAYER_ORDER_RANDOM_ELEMENTS_SECOND_PLANE = 124000f;
	public const float MAP_LAYER_ORDER_RANDOM_ELEMENTS_ON_LEFT_SIDE = 123000f;

    public const float MAP_LAYER_ORDER_CYCLISTS = 2000f;

	public const float MAP_LAYER_ORDER_RANDOM_ELEMENTS_ON_RIGHT_SIDE = 1000f;

	public const float MAP_LAYER_ORDER_RANDOM_ELEMENTS_FIRST_PLANE = 900f;

	/// <summary>
	/// Sizes in pixels before MapHelpers converts them; tile n sits at x = -256 * n pixels, so the
	/// road runs towards negative x.
	/// </summary>
	public const int ROAD_ELEMENT_WIDTH = 256;
	public const int ROAD_ELEMENT_HEIGHT = 1024;
	public const int BACKGROUND_HEIGHT = 637;
    public const int BACKGROUND_SKY_HEIGHT = 217;

    /// <summary>
    /// Count tables are indexed by EnvironmentType - 1, so the seven entries cover types 1 to 7 and
    /// other types go out of range. A count is the number of sprite variants to choose from
    /// ("secondPlane1" to "secondPlaneN"), not the number placed; a flat tile gets at most one
    /// element of each kind, and zero turns a kind off.
    /// </summary>
    public static int[] RANDOM_SECOND_PLANE_ELEMENT_COUNT =  { 4, 4, 4, 2, 2, 4, 3 };
	public static int[] RANDOM_LEFT_SIDE_ELEMENTS_COUNT = 	 { 0, 0, 0, 1, 1, 0, 1 };
	public static int[] RANDOM_ON_ROAD_ELEMENT_COUNT = 		 { 6, 6, 6, 0, 0, 6, 0 };
	public static int[] RANDOM_RIGHT_SIDE_ELEMENTS_COUNT = 	 { 0, 0, 0, 1, 1, 0, 1 };
	public static int[] RANDOM_FIRST_PLANE_ELEMENT_COUNT =   { 2, 2, 2, 2, 2, 2, 2 };

	/// <summary>
	/// Chance per flat tile for one element of each kind; the first-plane chance is per slot
	/// instead (see AddFirstPlaneRandomElements).
	/// </summary>
	public static float[] RANDOM_SECOND_PLANE_ELEMENT_PROBABILITY =    { 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f };
	public static float[] RANDOM_LEFT_SIDE_ELEMENTS_PROBABILITY = 	   { 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f };
	public static float[] RANDOM_ON_ROAD_ELEMENT_PROBABILITY = 		   { 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f };
	public static float[] RANDOM_RIGHT_SIDE_ELEMENTS_PROBABILITY = 	   { 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f };
	public static float[] RANDOM_FIRST_PLANE_ELEMENT_PROBABILITY =  {0.02f, 0.02f, 0.02f, 0.02f, 0.02f, 0.02f, 0.02f };

	/// <summary>
	/// Fan sign variants are numbered 1 to 7, and each hard climb tile that is offered a sign gets
	/// one with a chance of 0.4.
	/// </summary>
	public static int RANDOM_ON_ROAD_FAN_SIGNS_COUNT = 7;
	public static float RANDOM_ON_ROAD_FAN_SIGNS_PROBABILITY = 0.4f;

	/// <summary>
	/// The prefab must carry a Map component, because everything after the instantiate goes through
	/// it.
	/// </summary>
	public static Map CreateMap(EtapeData etapeData, GameObject mapPrefab)
	{
		// instantiate prefab
		GameObject go = UnityEngine.Object.Instantiate (mapPrefab) as GameObject;
		// get reference to map
		Map map = go.GetComponent<Map> ();

        // load data
		map.EtapeData = etapeData;

        // Environment types share road sprite collections: 3 uses 1, 5 and 7 use 4, 6 uses 5, and
        // the rest use their own number.
        int spriteCollectionEnvType = map.EtapeData.EnvironmentType;
        if (map.EtapeData.EnvironmentType == 3)
            spriteCollectionEnvType = 1;
        if (map.EtapeData.EnvironmentType == 5)
            spriteCollectionEnvType = 4;
        if (map.EtapeData.EnvironmentType == 6)
            spriteCollectionEnvType = 5;
        if (map.EtapeData.EnvironmentType == 7)
            spriteCollectionEnvType = 4;

        // Background collections follow a different mapping: 5 uses 4, 6 uses 3, 7 uses 6, and the
        // rest use their own number.
        int bgSpriteCollectionEnvType = map.EtapeData.EnvironmentType;
        if (map.EtapeData.EnvironmentType == 5)
            bgSpriteCollectionEnvType = 4;
        if (map.EtapeData.EnvironmentType == 6)
            bgSpriteCollectionEnvType = 3;
        if (map.EtapeData.EnvironmentType == 7)
            bgSpriteCollectionEnvType = 6;

		// items load
		map.GenericSpriteCollectionData = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData> ("EnvironmentGenericSpriteCollection");	
		// For environment type 7 this loads "EnvironmentType4SpriteCollection", and the next line
		// loads "EnvironmentType6BGSpriteCollection".
		map.SpriteCollectionData = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData> ("EnvironmentType" + spriteCollectionEnvType + "SpriteCollection");
		map.BGSpriteCollectionData = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData> ("EnvironmentType" + bgSpriteCollectionEnvType + "BGSpriteCollection");

		// The map file is a TextAsset under Resources/Data/Maps, named only by MapFileName without
		// extension.
		TextAsset filedata = Resources.Load ("Data/Maps/" + map.EtapeData.MapFileName) as TextAsset;

		StringReader sr = new StringReader(filedata.text);

		// process data
		using(XmlReader reader = XmlReader.Create(sr))
		{
			// Elements are handled in document order, so "layer" must come before "data":
			// LoadRoadElements needs LengthInTiles to be set.
			while (reader.Read()) 
			{
				if (reader.IsStartElement()) 
				{
					switch (reader.Name) 
					{
					case "layer":
						// The layer's width attribute is the road length in tiles.
						reader.MoveToAttribute("width");
						map.SetLenghtInTiles(int.Parse(reader.Value));
						// Scene length is tile count times the scene width of one road tile.
						map.LengthInSceneValue = MapHelpers.RoadElementWidthInSceneValues * map.LengthInTiles;
						break;
					case "data":
						// Moves from the data start element to its text node, whose Value holds
						// the CSV tile ids.
						reader.Read();
						StringReader tracks = new StringReader(reader.Value);

						// The text is expected to start with a line break, so the first line read
						// is discarded and only the next line is used as the tile row.
						tracks.ReadLine();

						// One string id per tile, e.g. "1,1,3,..." gives the entries "1", "1",
						// "3".
						string[] trackStrings = tracks.ReadLine().Split(new char[]{','});
                        map = LoadRoadElements(map, trackStrings);

						break;
					// Object groups are recognised but nothing is read from them.
					case "objectgroup":
						break;
					}
				}
			}

			reader.Close ();
        }       

        // Gates come after the road so GetRoadTileHeight and GetRoadType have data, and so gate
        // placement can remove decoration already dropped on nearby tiles.
        foreach (EtapeGateData gateData in map.EtapeData.EtapeGateDataDictionary.Values) 
		{
            map = AddGate (map, gateData);

			// LastGateData ends up holding the last gate the dictionary enumerates.
			map.LastGateData = gateData;
		}	

		// Background and sky are sized from LengthInTiles, which the layer element set earlier.
		map = AddBackground (map);
        map = AddBackgroundSky(map);

		// This runs after LoadRoadElements has put the previous random seed back, so first-plane
		// placement does not repeat between loads the way road decoration does.
		map = AddFirstPlaneRandomElements (map);

		return map;
	}

	/// <summary>
	/// Walks the tile row once and keeps the running road height. Flat tiles are counted and
	/// decorated but not drawn until a non-flat tile or the last tile arrives; then the whole run
	/// is drawn as one stretched sprite before the current tile.
	/// </summary>
	private static Map LoadRoadElements(Map map, string[] trackStrings)
	{
		int tileCounter = 0;
		float currentHeight = 0f;

        // Peak removal rewrites trackStrings in place before anything reads it, so the
        // classification and the map's stored tile types both see the cleaned row.
        trackStrings = RemoveRoadPeaks(trackStrings, map, map.LengthInTiles);

		// Seeding with the tile count fixes every Random call below. Adding, removing or
		// reordering a Random call anywhere in the decoration code shifts every placement after
		// it.
		int oldseed = UnityEngine.Random.seed;
		UnityEngine.Random.seed = map.LengthInTiles;

		bool specialTile = false;
        bool fireworkAdded = false;

        int optimizedFlatTiles = 0;
		// Tiles past LengthInTiles are ignored, and so is a row longer than the layer width.
		for (int i = 0; i < trackStrings.Length && i < map.LengthInTiles; ++i) 
		{
			MapRoadType type = MapRoadType_TMXMapping.GetMapRoadType(trackStrings[i]);		
			// The tile after the last one counts as FLAT, so a slope that runs to the end of the
			// map becomes an END tile.
			MapRoadType nextType = (i < trackStrings.Length - 1 && i < map.LengthInTiles - 1) ? MapRoadType_TMXMapping.GetMapRoadType(trackStrings[i + 1]) : MapRoadType.FLAT;

			// Turns slope edges into BEGIN and END variants, as traced on
			// CheckHillsBeginingsAndEndings.
			type = CheckHillsBeginingsAndEndings(type, nextType);
		
			// The stored height is the height at the start of this tile, before its own rise or
			// drop is added.
			map.AddRoadHeight(currentHeight);

			// Inside a brick section every tile is forced to the plain brick type, whatever slope
			// the row gave it. Brick types have no jump value, so the height stays level there.
			type = specialTile ? MapRoadType.SPECIAL_FLAT_BRICKROAD : type;

			// special tile stuff
			if(trackStrings[i].Equals("3"))
			{
				// Id "3" toggles the section: the first one becomes the beginning tile and the
				// next one the ending tile. For example, ids 1,3,1,1,3 give flat, begin, brick,
				// brick, ending.
				type = specialTile ? MapRoadType.SPECIAL_FLAT_BRICKROAD_ENDING : MapRoadType.SPECIAL_FLAT_BRICKROAD_BEGINING;
				specialTile = !specialTile;
			}

			// Only interior flat tiles are merged. A flat last tile goes to the else branch, so
			// the pending run is drawn and the tile itself is added on its own.
			if(type == MapRoadType.FLAT && i != trackStrings.Length -1 && i != map.LengthInTiles - 1)
			{
				// Decoration is dropped only on merged flat tiles; slope, edge and brick tiles get
				// none apart from fan signs.
				optimizedFlatTiles++;

				// add random elements
				map = AddRandomElements(map, tileCounter, currentHeight);
			}
			else
			{
				// Draws the pending flat run before the current tile. It is registered under
				// tileCounter - 1, the last tile of the run.
				if(optimizedFlatTiles > 0)
				{
					map = AddRoadElement(map, MapRoadType.FLAT, tileCounter - 1, currentHeight, optimizedFlatTiles);
					optimizedFlatTiles = 0;
				}

				// Jump values are negative for descending types, so adding before placement for
				// descents and after for ascents puts every slope sprite at the lower of its two
				// heights.
				if(MapBuilder.IsTileDescending(type))
				{
					currentHeight += GetRoadJumpValue(type, map.EtapeData.EnvironmentType);
				}
				
				// Example for environment 1: flat, LIGHT_ASC_BEGIN, LIGHT_ASC, LIGHT_ASC_END place
				// heights 0, 0, 24.8, 70.8, and the height after the last tile is 81.8.
				map = AddRoadElement(map, type, tileCounter, currentHeight);

				if(!MapBuilder.IsTileDescending(type))
				{
					currentHeight += GetRoadJumpValue(type, map.EtapeData.EnvironmentType);
				}

                // The flag is set after a hard climb is offered a sign and cleared by the next
                // non-flat tile. Flat tiles never reach this code, so along a hard climb only
                // every other tile is offered a sign. Signs appear only in environments 1 to 3 and
                // never in the tutorial.
                if (fireworkAdded)
                {
                    fireworkAdded = false;
                }
                else if (!GameplayController.Instance.IsTutorial)
                {
                    if (type == MapRoadType.HARD_ASC)
                    {
                        if (map.EtapeData.EnvironmentType == 1 || map.EtapeData.EnvironmentType == 2 || map.EtapeData.EnvironmentType == 3)
                        {
                            if (!fireworkAdded)
                            {
                                AddRandomFanSign(map, tileCounter, currentHeight);
                                fireworkAdded = true;
                            }
                        }
                    }
                }
			}
			tileCounter++;
		}

		// Restores the global generator so callers after the build are not tied to the map-length
		// seed.
		UnityEngine.Random.seed = oldseed;

		return map;
	}

	// used to get rid of peaks in hill graphs
	private static string[] RemoveRoadPeaks(string[] trackStrings, Map map, int mapTileLenght)
	{
		// Any LIGHT or HARD ASC or DESC tile with a neighbour of a different one of those four
		// slope types is replaced by tmxValues[0]; neighbours of the same type keep it as it is.
		// Because the array is updated in place, the previous neighbour is read after its own
		// replacement, so an earlier change can decide a later one.
		for(int i = 0; i < trackStrings.Length && i < mapTileLenght; ++i)
		{
			MapRoadType type = MapRoadType_TMXMapping.GetMapRoadType(trackStrings[i]);		
			MapRoadType previousType = (i > 0) ? MapRoadType_TMXMapping.GetMapRoadType(trackStrings[i - 1]) : MapRoadType.FLAT;		
			MapRoadType nextType = (i < trackStrings.Length - 1 && i < mapTileLenght - 1) ? MapRoadType_TMXMapping.GetMapRoadType(trackStrings[i + 1]) : MapRoadType.FLAT;		

			// hard asc/hard desc
			if(type == MapRoadType.HARD_ASC)
			{
				if(nextType == MapRoadType.HARD_DESC || previousType == MapRoadType.HARD_DESC)
				{
					// The edit writes into the caller's array, which LoadRoadElements goes on to
					// use.
					trackStrings[i] = MapRoadType_TMXMapping.tmxValues[0];
				}
			}
			if(type == MapRoadType.HARD_DESC)
			{
				if(nextType == MapRoadType.HARD_ASC || previousType == MapRoadType.HARD_ASC)
				{
					trackStrings[i] = MapRoadType_TMXMapping.tmxValues[0];
				}
			}

			// light asc/light desc
			if(type == MapRoadType.LIGHT_ASC)
			{
				if(nextType == MapRoadType.LIGHT_DESC || previousType == MapRoadType.LIGHT_DESC)
				{
					trackStrings[i] = MapRoadType_TMXMapping.tmxValues[0];
				}
			}
			if(type == MapRoadType.LIGHT_DESC)
			{
				if(nextType == MapRoadType.LIGHT_ASC || previousType == MapRoadType.LIGHT_ASC)
				{
					trackStrings[i] = MapRoadType_TMXMapping.tmxValues[0];
				}
			}

			// hard asc/light desc
			if(type == MapRoadType.HARD_ASC)
			{
				if(nextType == MapRoadType.LIGHT_DESC || previousType == MapRoadType.LIGHT_DESC)
				{
					trackStrings[i] = MapRoadType_TMXMapping.tmxValues[0];
				}
			}
			if(type == MapRoadType.HARD_DESC)
			{
				if(nextType == MapRoadType.LIGHT_ASC || previousType == MapRoadType.LIGHT_ASC)
				{
					trackStrings[i] = MapRoadType_TMXMapping.tmxValues[0];
				}
			}
			
			// light asc/hard desc
			if(type == MapRoadType.LIGHT_ASC)
			{
				if(nextType == MapRoadType.HARD_DESC || previousType == MapRoadType.HARD_DESC)
				{
					trackStrings[i] = MapRoadType_TMXMapping.tmxValues[0];
				}
			}
			if(type == MapRoadType.LIGHT_DESC)
			{
				if(nextType == MapRoadType.HARD_ASC || previousType == MapRoadType.HARD_ASC)
				{
					trackStrings[i] = MapRoadType_TMXMapping.tmxValues[0];
				}
			}

			// light asc/hard asc
			if(type == MapRoadType.LIGHT_ASC)
			{
				if(nextType == MapRoadType.HARD_ASC || previousType == MapRoadType.HARD_ASC)
				{
					trackStrings[i] = MapRoadType_TMXMapping.tmxValues[0];
				}
			}
			if(type == MapRoadType.HARD_ASC)
			{
				if(nextType == MapRoadType.LIGHT_ASC || previousType == MapRoadType.LIGHT_ASC)
				{
					trackStrings[i] = MapRoadType_TMXMapping.tmxValues[0];
				}
			}

			// light desc/hard desc
			if(type == MapRoadType.LIGHT_DESC)
			{
				if(nextType == MapRoadType.HARD_DESC || previousType == MapRoadType.HARD_DESC)
				{
					trackStrings[i] = MapRoadType_TMXMapping.tmxValues[0];
				}
			}
			if(type == MapRoadType.HARD_DESC)
			{
				if(nextType == MapRoadType.LIGHT_DESC || previousType == MapRoadType.LIGHT_DESC)
				{
					trackStrings[i] = MapRoadType_TMXMapping.tmxValues[0];
				}
			}
		}

        // Stores the cleaned ids on the map, which is what later GetRoadType calls in
        // CreateGateObject read from.
        map.SetRoadTileTypes(trackStrings);

        return trackStrings;
	}

	/// <summary>
	/// Marks where slopes meet flat ground. Example: FLAT, LIGHT_ASC, LIGHT_ASC, FLAT becomes
	/// LIGHT_ASC_BEGIN, LIGHT_ASC, LIGHT_ASC_END, FLAT, so the begin piece sits on the flat tile
	/// before the climb and the end piece on its last tile. At most one assignment in each block
	/// matches.
	/// </summary>
	private static MapRoadType CheckHillsBeginingsAndEndings(MapRoadType type, MapRoadType nextType)
	{
		if(type == MapRoadType.FLAT)
		{
			type = (nextType == MapRoadType.LIGHT_ASC)	? MapRoadType.LIGHT_ASC_BEGIN	: type;
			type = (nextType == MapRoadType.LIGHT_DESC)	? MapRoadType.LIGHT_DESC_BEGIN	: type;
			type = (nextType == MapRoadType.HARD_ASC)		? MapRoadType.HARD_ASC_BEGIN	: type;
			type = (nextType == MapRoadType.HARD_DESC)	? MapRoadType.HARD_DESC_BEGIN	: type;
		}
		if(nextType == MapRoadType.FLAT)
		{
			type = (type == MapRoadType.LIGHT_ASC) 	? MapRoadType.LIGHT_ASC_END	: type;
			type = (type == MapRoadType.LIGHT_DESC)	? MapRoadType.LIGHT_DESC_END	: type;
			type = (type == MapRoadType.HARD_ASC)		? MapRoadType.HARD_ASC_END	: type;	
			type = (type == MapRoadType.HARD_DESC)	? MapRoadType.HARD_DESC_END	: type;	
		}	

		return type;
	}

	/// <summary>
	/// Decides both whether the height changes before or after a tile is placed and whether its
	/// sprite is mirrored.
	/// </summary>
	public static bool IsTileDescending(MapRoadType type)
	{
		if(type == MapRoadType.HARD_DESC || type == MapRoadType.HARD_DESC_BEGIN || 
		   type == MapRoadType.HARD_DESC_END || type == MapRoadType.LIGHT_DESC || 
		   type == MapRoadType.LIGHT_DESC_BEGIN || type == MapRoadType.LIGHT_DESC_END)
		{
			return true;
		}
		else return false;
	}

	/// <summary>
	/// True for the six ascending types: plain, begin and end, light and hard.
	/// </summary>
	public static bool IsTileAscending(MapRoadType type)
	{
		if(type == MapRoadType.HARD_ASC || type == MapRoadType.HARD_ASC_BEGIN || 
		   type == MapRoadType.HARD_ASC_END || type == MapRoadType.LIGHT_ASC || 
		   type == MapRoadType.LIGHT_ASC_BEGIN || type == MapRoadType.LIGHT_ASC_END)
		{
			return true;
		}
		else return false;
	}

	/// <summary>
	/// Creates one road sprite and a background strip under RoadParent. With optimized = n &gt; 0
	/// it draws a flat run of n tiles ending at currentTile as a single tiled sprite n tiles wide.
	/// </summary>
	private static Map AddRoadElement(Map map, MapRoadType type, int currentTile, float currentHeight, int optimized = 0)
    {
        GameObject go = new GameObject();
        go.name = (currentTile - optimized).ToString();
        go.transform.parent = map.RoadParent.transform;

        // A run is centred on its middle tile. For n = 3 ending at tile 5, x = -1280 + (768 - 256)
        // / 2 = -1024 pixels, which is tile 4. With n = 0 the offset term is 0 and x is -256 *
        // currentTile.
        go.transform.localPosition = new Vector3(MapHelpers.PixelCoordToSceneCoord(-MapBuilder.ROAD_ELEMENT_WIDTH * currentTile + (( optimized > 0) ? ((MapBuilder.ROAD_ELEMENT_WIDTH * optimized - (float)MapBuilder.ROAD_ELEMENT_WIDTH) / 2) : 0)), MapHelpers.PixelCoordToSceneCoord(-currentHeight + 768), MAP_LAYER_ORDER_ROAD);

		if(type == MapRoadType.SPECIAL_FLAT_BRICKROAD)
		{
			// Brick tiles are lowered by 0.078 scene units relative to the other road tiles.
			go.transform.localPosition -= new Vector3(0, 0.078f, 0);
		}

        tk2dTiledSprite shape = go.AddComponent<tk2dTiledSprite>();
        shape.SetSprite(map.SpriteCollectionData, GetRoadSpriteName(type));
        shape.anchor = tk2dBaseSprite.Anchor.MiddleCenter;
        shape.dimensions = new Vector2(MapBuilder.ROAD_ELEMENT_WIDTH * ((optimized > 0) ? optimized : 1), MapBuilder.ROAD_ELEMENT_HEIGHT);

		// The background strip is a child of the road tile, so it inherits the tile's position and
		// any mirroring.
		GameObject go2 = new GameObject();
		go2.transform.parent = go.transform;
		go2.transform.position = new Vector3(0, 0, 0);

		// Half a tile height below the road sprite and 1 unit deeper; this replaces the world
		// position set just above it.
		go2.transform.localPosition = new Vector3(0, MapHelpers.PixelValueToSceneValue(-(MapBuilder.ROAD_ELEMENT_HEIGHT / 2)), 1);

		tk2dTiledSprite backshape = go2.AddComponent<tk2dTiledSprite>();
		backshape.SetSprite(map.SpriteCollectionData, "roadBg");
		backshape.anchor = tk2dBaseSprite.Anchor.MiddleCenter;
		backshape.dimensions = shape.dimensions;

		// flip
		shape.gameObject.transform.localScale = new Vector3(MapBuilder.IsTileDescending(type) ? -shape.gameObject.transform.localScale.x : shape.gameObject.transform.localScale.x ,
		                                                    shape.gameObject.transform.localScale.y ,
		                                                    shape.gameObject.transform.localScale.z);
        
		// Registered under currentTile, which for a merged run is its last tile.
		map.AddRoadElement(currentTile, go);

        return map;
	}

	/// <summary>
	/// Draws the variant index before rolling the chance, so every call uses random numbers even
	/// when no sign is placed.
	/// </summary>
	private static Map AddRandomFanSign(Map map, int currentTile, float currentHeight)
	{
		int randomFanSignIndex = UnityEngine.Random.Range(1, RANDOM_ON_ROAD_FAN_SIGNS_COUNT + 1);

		if(UnityEngine.Random.Range(0f, 1f) < RANDOM_ON_ROAD_FAN_SIGNS_PROBABILITY)
		{
			tk2dSprite sprite = AddRandomElement(map, currentTile);
			
			sprite.SetSprite(map.GenericSpriteCollectionData, "onRoadFanSigns" + randomFanSignIndex);
			map.AddRandomOnRoadElements(currentTile, sprite.gameObject);
			
            bool above = UnityEngine.Random.Range(0, 2) > 0;

            // Same placement as on-road decoration: 128 pixels above or below the road line, on
            // the left-side z layer. It is then tilted 24.3 degrees, lowered 0.7 scene units and
            // scaled by a random factor from 0.5 to 1.
            sprite.transform.localPosition = new Vector3(MapHelpers.PixelCoordToSceneCoord(-MapBuilder.ROAD_ELEMENT_WIDTH * currentTile), MapHelpers.PixelCoordToSceneCoord(-currentHeight + 768 + (128 * ((above) ? -1 : 1))), MAP_LAYER_ORDER_RANDOM_ELEMENTS_ON_LEFT_SIDE);
                   sprite.gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 24.3f);

                   sprite.gameObject.transform.localPosition -= new Vector3(0, 0.7f, 0);

                   float randomScale = UnityEngine.Random.Range(0.5f, 1f);
                   sprite.gameObject.transform.localScale = new Vector3(randomScale, randomScale , 1);
        }

		return map;
	}

	/// <summary>
	/// Rolls independently for four kinds of decoration on one flat tile, in a fixed order: second
	/// plane, left side, on road, right side. Each placed sprite is registered with the map under
	/// the tile index, so AddGate can remove it later.
	/// </summary>
	private static Map AddRandomElements(Map map, int currentTile, float currentHeight)
	{
		// second plane stuff

		// get random number of second plane elements
		int secondPlaneElementCount = MapBuilder.RANDOM_SECOND_PLANE_ELEMENT_COUNT[map.EtapeData.EnvironmentType - 1];
        // With the shipped tables, left-side and right-side elements exist only for environments
        // 4, 5 and 7, and on-road elements only for 1, 2, 3 and 6.
        int leftSideCount = MapBuilder.RANDOM_LEFT_SIDE_ELEMENTS_COUNT[map.EtapeData.EnvironmentType - 1];
        int onRoadCount = MapBuilder.RANDOM_ON_ROAD_ELEMENT_COUNT[map.EtapeData.EnvironmentType - 1];
        int rightSideCount = MapBuilder.RANDOM_RIGHT_SIDE_ELEMENTS_COUNT[map.EtapeData.EnvironmentType - 1];

        float secondPlaneProbability = MapBuilder.RANDOM_SECOND_PLANE_ELEMENT_PROBABILITY[map.EtapeData.EnvironmentType - 1];
        float leftSideProbability = MapBuilder.RANDOM_LEFT_SIDE_ELEMENTS_PROBABILITY[map.EtapeData.EnvironmentType - 1];
        float onRoadProbability = MapBuilder.RANDOM_ON_ROAD_ELEMENT_PROBABILITY[map.EtapeData.EnvironmentType - 1];
        float rightSideProbability = MapBuilder.RANDOM_RIGHT_SIDE_ELEMENTS_PROBABILITY[map.EtapeData.EnvironmentType - 1];

        // random second plane element
        if (secondPlaneElementCount > 0)
        {
            // With chance 0.2, one of the variants is placed; Random.Range on ints excludes its
            // maximum, so the index runs from 0 to count - 1.
            if (UnityEngine.Random.Range(0f, 1f) < secondPlaneProbability)
            {
                int randomSecondPlaneElementType = UnityEngine.Random.Range(0, secondPlaneElementCount);

                tk2dSprite secondPlaneElementSprite = AddRandomElement(map, currentTile);
                
                secondPlaneElementSprite.SetSprite(map.SpriteCollectionData, "secondPlane" + (randomSecondPlaneElementType + 1));
                map.AddRandomSecondPlaneElements(currentTile, secondPlaneElementSprite.gameObject);

                switch (map.EtapeData.EnvironmentType)
                {
                    case 1:
                    case 2:
                        // Environments 1 and 2 set second-plane elements 262.5641 pixels off the
                        // road line; the others use 310.30304.
                        secondPlaneElementSprite.transform.localPosition = new Vector3(MapHelpers.PixelCoordToSceneCoord(-MapBuilder.ROAD_ELEMENT_WIDTH * currentTile), MapHelpers.PixelCoordToSceneCoord((-currentHeight + 768f) - 262.5641f), MAP_LAYER_ORDER_RANDOM_ELEMENTS_SECOND_PLANE);
                        break;

                    default:
                        secondPlaneElementSprite.transform.localPosition = new Vector3(MapHelpers.PixelCoordToSceneCoord(-MapBuilder.ROAD_ELEMENT_WIDTH * currentTile), MapHelpers.PixelCoordToSceneCoord((-currentHeight + 768f) - 310.30304f), MAP_LAYER_ORDER_RANDOM_ELEMENTS_SECOND_PLANE);
                            break;
                }
            }
        }

        // random left element
        if (leftSideCount > 0)
        {
            int randomLeftSideElementType = UnityEngine.Random.Range(0, leftSideCount);
            // In environments 4, 5 and 7 the chance is forced to 1 and the variant to the first
            // one, so every merged flat tile there gets "leftSide1".
            if (map.EtapeData.EnvironmentType == 4 || map.EtapeData.EnvironmentType == 5 || map.EtapeData.EnvironmentType == 7)
            {
                leftSideProbability = 1.0f;
                randomLeftSideElementType = 0;
            }

            if (UnityEngine.Random.Range(0f, 1f) < leftSideProbability)
            {
                tk2dSprite leftElementSprite = AddRandomElement(map, currentTile);
                
                leftElementSprite.SetSprite(map.SpriteCollectionData, "leftSide" + (randomLeftSideElementType + 1));
                map.AddRandomLeftSideElements(currentTile, leftElementSprite.gameObject);

                switch (map.EtapeData.EnvironmentType)
                {
                    default:
                        // Only the default case exists, so all environments share this offset of
                        // 269.4737 pixels from the road line.
                        leftElementSprite.transform.localPosition = new Vector3(MapHelpers.PixelCoordToSceneCoord(-MapBuilder.ROAD_ELEMENT_WIDTH * currentTile), MapHelpers.PixelCoordToSceneCoord((-currentHeight + 768f) - 269.4737f), MAP_LAYER_ORDER_RANDOM_ELEMENTS_ON_LEFT_SIDE);
                        break;
                }
            }
        }

        // random on road элемент
        if(onRoadCount > 0)               
        { 
            if (UnityEngine.Random.Range(0f, 1f) < onRoadProbability)
            {
                int randomOnRoadElementType = UnityEngine.Random.Range(0, onRoadCount);

                tk2dSprite onRoadElementSprite = AddRandomElement(map, currentTile);
				
				onRoadElementSprite.SetSprite(map.SpriteCollectionData, "onRoad" + (randomOnRoadElementType + 1));
                map.AddRandomOnRoadElements(currentTile, onRoadElementSprite.gameObject);

                // Range(0, 2) yields 0 or 1, giving an even chance of the element sitting 128
                // pixels on either side of the road line.
                bool above = UnityEngine.Random.Range(0, 2) > 0;

                switch (map.EtapeData.EnvironmentType)
                {
                    default:
                        // On-road elements use the left-side z layer.
                        onRoadElementSprite.transform.localPosition = new Vector3(MapHelpers.PixelCoordToSceneCoord(-MapBuilder.ROAD_ELEMENT_WIDTH * currentTile), MapHelpers.PixelCoordToSceneCoord(-currentHeight + 768 + (128 * ((above) ? -1 : 1))), MAP_LAYER_ORDER_RANDOM_ELEMENTS_ON_LEFT_SIDE);
                        break;
                }
            }
        }

        // random right элемент
        if (rightSideCount > 0)               
        { 
            // The variant and the roll are drawn even when the environment then forces placement,
            // which keeps the random sequence the same length.
            int randomOnRightSideElementType = UnityEngine.Random.Range(0, rightSideCount);
            
            bool check = UnityEngine.Random.Range(0f, 1f) < rightSideProbability;
            
            if(!check)
            {
                // As with the left side, environments 4, 5 and 7 always place an element, and when
                // it is forced it is the first variant.
                if (map.EtapeData.EnvironmentType == 4 || map.EtapeData.EnvironmentType == 5 || map.EtapeData.EnvironmentType == 7)
                {
                    check = true;
                    randomOnRightSideElementType = 0;
                } 
            }

            if (check)
            {
                tk2dSprite rightElementSprite = AddRandomElement(map, currentTile);
                
                rightElementSprite.SetSprite(map.SpriteCollectionData, "rightSide" + (randomOnRightSideElementType + 1));
                map.AddRandomRightSideElements(currentTile, rightElementSprite.gameObject);

                switch (map.EtapeData.EnvironmentType)
                {
                    case 4:
                    case 5:
                    case 7:
						// Follows road height, 204.8 pixels from the road line.
						rightElementSprite.transform.localPosition = new Vector3(MapHelpers.PixelCoordToSceneCoord(-MapBuilder.ROAD_ELEMENT_WIDTH * currentTile), MapHelpers.PixelCoordToSceneCoord(-currentHeight + 768 + 204.8f), MAP_LAYER_ORDER_RANDOM_ELEMENTS_ON_RIGHT_SIDE);
                        break;
                    default:
						// Every other environment uses a fixed height of 1109.3334 pixels,
						// whatever the road height.
						rightElementSprite.transform.localPosition = new Vector3(MapHelpers.PixelCoordToSceneCoord(-MapBuilder.ROAD_ELEMENT_WIDTH * currentTile), MapHelpers.PixelCoordToSceneCoord(1109.3334f), MAP_LAYER_ORDER_RANDOM_ELEMENTS_ON_RIGHT_SIDE);
                        break;
                }
            }
        }
		return map;
	}

	/// <summary>
	/// Creates an empty sprite object under RoadParent; callers set its sprite, register it with
	/// the map and position it.
	/// </summary>
	private static tk2dSprite AddRandomElement(Map map, int currentTile)
	{
		GameObject sprite = new GameObject();
		sprite.name = "random element";
		sprite.transform.parent = map.RoadParent.transform;
		
		tk2dSprite sp = sprite.AddComponent<tk2dSprite>();
		
		return sp;
	}

	/// <summary>
	/// Runs once for the whole map instead of per tile. The slots are registered with the map by
	/// slot index, and the parent is moved to the origin afterwards.
	/// </summary>
	private static Map AddFirstPlaneRandomElements(Map map)
	{
		int firstPlaneElementCount = MapBuilder.RANDOM_FIRST_PLANE_ELEMENT_COUNT[map.EtapeData.EnvironmentType - 1];
		float firstPlaneProbability = MapBuilder.RANDOM_FIRST_PLANE_ELEMENT_PROBABILITY[map.EtapeData.EnvironmentType - 1];

		if(firstPlaneElementCount > 0)
		{               
			// Five slots per tile: 200 tiles give 1000 slots, and slots 100 to 899 get a roll.
			int end = 5 * map.LengthInTiles;

			for(int i = 100 ; i < end - 100 ; ++i)
			{
				if (UnityEngine.Random.Range(0f, 1f) < firstPlaneProbability)
				{
					int randomFirstPlaneElementType = UnityEngine.Random.Range(0, firstPlaneElementCount);
					
					GameObject firstPlaneElement = new GameObject();
					firstPlaneElement.name = "random first plane element";
					firstPlaneElement.transform.parent = map.FirstPlaneParent.transform;
					
					tk2dSprite firstPlaneElementSprite = firstPlaneElement.AddComponent<tk2dSprite>();
					
					// Registered under the slot index i, not a tile index.
					map.AddRandomFirstPlaneElements(i, firstPlaneElement);

					firstPlaneElementSprite.SetSprite(map.SpriteCollectionData, "firstPlane" + (randomFirstPlaneElementType + 1));
					
					// Height is fixed at 1499.4286 pixels, whatever the road height.
					firstPlaneElement.transform.localPosition = new Vector3(MapHelpers.PixelCoordToSceneCoord(-MapBuilder.ROAD_ELEMENT_WIDTH * i), MapHelpers.PixelCoordToSceneCoord(1499.4286f), MAP_LAYER_ORDER_RANDOM_ELEMENTS_FIRST_PLANE);
				}
			}
		}
		// The parent is put back to the origin, and its recorded Y offset is that position plus 3,
		// so 3.
		map.FirstPlaneParent.transform.localPosition = new Vector3(0f, 0f, 0f);
		map.SetFirstPlaneParentOffsetY(map.FirstPlaneParent.transform.localPosition.y + 3f);
		
		return map;
	}

	/// <summary>
	/// Places a gate object for every gate type except NONE and START_LINE. Restock zones get no
	/// Gate component and are not added to the map's gate list.
	/// </summary>
	private static Map AddGate(Map map, EtapeGateData data)
	{
		int currentTile = data.TilePosition;

		EtapeGateType type = data.Type;

		if(type != EtapeGateType.GATE_TYPE_NONE && type != EtapeGateType.GATE_TYPE_START_LINE)
		{
			GameObject go = CreateGateObject(map, data, currentTile);
			go.name = ".Gate - " + type;
			go.transform.parent = map.RoadParent.transform;

			// Gate is added and its Data set before the map registers it.
			if(type != EtapeGateType.GATE_TYPE_RESTOCK)
			{
				Gate gateComponent = go.AddComponent<Gate>();
				gateComponent.Data = data;
				
				map.AddGate(go.GetComponent<Gate>());
			}

			// The stored height of the gate tile is converted back to pixels so it can use the
			// same layout formula as the road.
			float tileYValue = MapHelpers.SceneValueToPixelValue(map.GetRoadTileHeight(currentTile));
			
			// Set 64 pixels to the right of the tile's road position, at z 0 relative to
			// RoadParent.
			go.transform.localPosition = new Vector3(MapHelpers.PixelCoordToSceneCoord(-MapBuilder.ROAD_ELEMENT_WIDTH * currentTile + 64), MapHelpers.PixelCoordToSceneCoord(-tileYValue + 768), 0);

			// Clears decoration from six tiles before the gate to one tile after; for a gate on
			// tile 20 that is tiles 14 to 21.
			for(int i = currentTile - 6; i < currentTile + 2 ; ++i)
			{
				map.RemoveRandomElement(i);
			}
		}

		return map;
	}

	/// <summary>
	/// Picks a prefab by gate kind and by the slope leading up to the gate. A slope variant is used
	/// only when the five tiles before the gate all share one type; for example, four HARD_ASC
	/// tiles after a FLAT give the plain prefab.
	/// </summary>
	private static GameObject CreateGateObject(Map map, EtapeGateData data, int currentTile)
	{
        // ascending etc.
		MapRoadType precedingTileType = map.GetRoadType(currentTile - 1);
		if(precedingTileType != map.GetRoadType(currentTile - 2) || 
		   precedingTileType != map.GetRoadType(currentTile - 3) ||
		   precedingTileType != map.GetRoadType(currentTile - 4) ||
		   precedingTileType != map.GetRoadType(currentTile - 5))
		{
			precedingTileType = MapRoadType.FLAT;
		}

        // IsFinishLine takes precedence over the stored gate type.
        EtapeGateType type = (data.IsFinishLine ? EtapeGateType.GATE_TYPE_FINISH_LINE : data.Type);

        // Any type not listed below, and not excluded by AddGate, gets the mountain prefab family.
        switch (type)
        {
            default:
                {
                    if (precedingTileType == MapRoadType.HARD_ASC)
                    {
                        return (UnityEngine.Object.Instantiate(GameplayController.Instance.TrackGateHardAscMountainPrefab) as GameObject);
                    }
                    else if (precedingTileType == MapRoadType.LIGHT_ASC)
                    {
                        return (UnityEngine.Object.Instantiate(GameplayController.Instance.TrackGateLightAscMountainPrefab) as GameObject);
                    }

                    return (UnityEngine.Object.Instantiate(GameplayController.Instance.TrackGateMountainPrefab) as GameObject);
                }
            case EtapeGateType.GATE_TYPE_FINISH_LINE:
                {
                    if (precedingTileType == MapRoadType.HARD_ASC)
                    {
                        return (UnityEngine.Object.Instantiate(GameplayController.Instance.TrackGateHardAscFinishPrefab) as GameObject);
                    }
                    else if (precedingTileType == MapRoadType.LIGHT_ASC)
                    {
                        return (UnityEngine.Object.Instantiate(GameplayController.Instance.TrackGateLightAscFinishPrefab) as GameObject);
                    }

                    return (UnityEngine.Object.Instantiate(GameplayController.Instance.TrackGateFinishPrefab) as GameObject);
                }
            case EtapeGateType.GATE_TYPE_INTERMEDIATE_SPRINT:
                {
                    if (precedingTileType == MapRoadType.HARD_ASC)
                    {
                        return (UnityEngine.Object.Instantiate(GameplayController.Instance.TrackGateHardAscIntermediateSprintPrefab) as GameObject);
                    }
                    else if (precedingTileType == MapRoadType.LIGHT_ASC)
                    {
                        return (UnityEngine.Object.Instantiate(GameplayController.Instance.TrackGateLightAscIntermediateSprintPrefab) as GameObject);
                    }

                    return (UnityEngine.Object.Instantiate(GameplayController.Instance.TrackGateIntermediateSprintPrefab) as GameObject);
                }
            // Restock zones use one prefab whatever the slope.
            case EtapeGateType.GATE_TYPE_RESTOCK:
                {
                    return (UnityEngine.Object.Instantiate(GameplayController.Instance.RestockZonePrefab) as GameObject);
                }
        }
	}

	/// <summary>
	/// Adds one tiled sprite spanning the whole road length, 637 pixels high and scaled by 1.05, to
	/// the existing background parent.
	/// </summary>
	private static Map AddBackground(Map map)
	{
		tk2dTiledSprite shape = map.BackgroundParent.AddComponent<tk2dTiledSprite>();
		shape.SetSprite(map.BGSpriteCollectionData, "bg");
		shape.anchor = tk2dBaseSprite.Anchor.UpperCenter;
		shape.dimensions = new Vector2(MapBuilder.ROAD_ELEMENT_WIDTH * map.LengthInTiles, MapBuilder.BACKGROUND_HEIGHT);
		shape.scale = new Vector3(1.05f, 1.05f, 1.0f);

		// The switch reads the raw environment type, not the collection type mapped in CreateMap.
		switch (map.EtapeData.EnvironmentType)
        {
            default:
				map.BackgroundParent.transform.localPosition = new Vector3(0f, MapHelpers.PixelCoordToSceneCoord(160.74074f), MAP_LAYER_ORDER_BACKGROUND);
            	break;
            case 2:
				map.BackgroundParent.transform.localPosition = new Vector3(0f, MapHelpers.PixelCoordToSceneCoord(54.25f), MAP_LAYER_ORDER_BACKGROUND);            	
                break;
            case 4:
            case 5:
            case 7:
				map.BackgroundParent.transform.localPosition = new Vector3(0f, MapHelpers.PixelCoordToSceneCoord(12.055555f), MAP_LAYER_ORDER_BACKGROUND);            	
            	break;
		}

		// The final Y is recorded on the map as the background's base offset.
		map.SetBackgroundParentOffsetY(map.BackgroundParent.transform.localPosition.y);

		return map;
	}

    /// <summary>
    /// Same scheme as the background, using the "sky" sprite at 217 pixels high and Y 0.
    /// </summary>
    private static Map AddBackgroundSky(Map map)
    {
        tk2dTiledSprite shape = map.BackgroundSkyParent.AddComponent<tk2dTiledSprite>();
        shape.SetSprite(map.BGSpriteCollectionData, "sky");
        shape.anchor = tk2dBaseSprite.Anchor.UpperCenter;
        shape.dimensions = new Vector2(MapBuilder.ROAD_ELEMENT_WIDTH * map.LengthInTiles, MapBuilder.BACKGROUND_SKY_HEIGHT);
        shape.scale = new Vector3(1.05f, 1.05f, 1.0f);

        // Z is set directly to 129002, next to the background's 129000, not to
        // MAP_LAYER_ORDER_BACKGROUND_SKY.
        map.BackgroundSkyParent.transform.localPosition = new Vector3(0f, MapHelpers.PixelCoordToSceneCoord(0f), 129002f);

        map.SetBackgroundSkyParentOffsetY(map.BackgroundSkyParent.transform.localPosition.y);

        return map;
    }

	/// <summary>
	/// Descending types reuse the ascending sprites because AddRoadElement mirrors them, so a
	/// descent's begin piece is the mirrored ascent end piece and its end piece the mirrored ascent
	/// begin piece. Unlisted types fall back to "flat".
	/// </summary>
	private static string GetRoadSpriteName(MapRoadType type)
	{
		switch (type)
		{
			default:
			case MapRoadType.FLAT: return "flat";
			case MapRoadType.LIGHT_ASC:	return "small_asc";
			case MapRoadType.LIGHT_DESC: return "small_asc";
			case MapRoadType.HARD_ASC: return "big_asc";
			case MapRoadType.HARD_DESC: return "big_asc";
			case MapRoadType.LIGHT_ASC_BEGIN: return "small_asc_begin";
			case MapRoadType.LIGHT_ASC_END: return "small_asc_end";
			case MapRoadType.LIGHT_DESC_BEGIN: return "small_asc_end";
			case MapRoadType.LIGHT_DESC_END: return "small_asc_begin";
			case MapRoadType.HARD_ASC_BEGIN: return "big_asc_begin";
			case MapRoadType.HARD_ASC_END: return "big_asc_end";
			case MapRoadType.HARD_DESC_BEGIN: return "big_asc_end";
			case MapRoadType.HARD_DESC_END: return "big_asc_begin";
			case MapRoadType.SPECIAL_FLAT_BRICKROAD: return "flat_brickroad";
			case MapRoadType.SPECIAL_FLAT_BRICKROAD_BEGINING: return "flat_brickroad_begining";
			case MapRoadType.SPECIAL_FLAT_BRICKROAD_ENDING: return "flat_brickroad_ending";
		}
	}

	/// <summary>
	/// Height change in pixels for one tile. Each ascending type is paired with the descending type
	/// that mirrors its sprite, and the descending one gets the negated value. Brick types hit no
	/// case and return 0.
	/// </summary>
	private static float GetRoadJumpValue(MapRoadType type, int environmentType)
	{
		float ret = 0f;

		switch (type)
		{
			case MapRoadType.FLAT: ret = 0f; break;
			case MapRoadType.LIGHT_ASC:
			case MapRoadType.LIGHT_DESC: 
			switch(environmentType)
			{
			case 1:	ret = 23; break; 
			case 2:	ret = 23.1f; break; 
			case 3:	ret = 22.9f; break; 
			case 4:
			case 5:
			case 7:	ret = 20.2f; break; 
			default: ret = 22f; break;
			}
			
			// For example, LIGHT_DESC in environment 3 gives -22.9 here and -45.8 after doubling.
			if (type == MapRoadType.LIGHT_DESC) ret = -ret;
			
			break;
			case MapRoadType.HARD_ASC:
			case MapRoadType.HARD_DESC: 
			switch(environmentType)
			{
			case 3:	ret = 57.8f; break; 
			case 4:
			case 5:
			case 7: ret = 59.5f; break; 
			default: ret = 57.6f; break;
			}

			if (type == MapRoadType.HARD_DESC) ret = -ret;
			
			break;
			case MapRoadType.LIGHT_ASC_BEGIN:
			case MapRoadType.LIGHT_DESC_END:
			switch(environmentType)
			{
			case 1:	ret = 12.4f; break; 
			case 3:	ret = 10.1f; break; 
			default: ret = 10.1f; break;
			}

			if (type == MapRoadType.LIGHT_DESC_END) ret = -ret;
			
			break;
			case MapRoadType.LIGHT_ASC_END:
			case MapRoadType.LIGHT_DESC_BEGIN: 
			switch(environmentType)
			{
			case 1:	ret = 5.5f; break; 
			case 2:	ret = 8.4f; break; 
			case 3:	ret = 8.9f; break; 
			default: ret = 10.1f; break;
			}
			
			if (type == MapRoadType.LIGHT_DESC_BEGIN) ret = -ret;
			
			break;
			case MapRoadType.HARD_ASC_BEGIN:
			case MapRoadType.HARD_DESC_END:
			switch(environmentType)
			{
			case 1: ret = 46f; break; 
			case 3: ret = 47f; break; 
			default: ret = 43.5f; break;
			}
			
			if (type == MapRoadType.HARD_DESC_END) ret = -ret;
			
			break;
			case MapRoadType.HARD_ASC_END:
			case MapRoadType.HARD_DESC_BEGIN: 
			switch(environmentType)
			{
			case 3:	ret = 40f; break; 
			default: ret = 41.5f; break;
			}
			
			if (type == MapRoadType.HARD_DESC_BEGIN) ret = -ret;
			break;
		}

		// Table values are half-heights. Example: HARD_ASC_BEGIN in environment 1 returns 46 * 2 =
		// 92 pixels, and HARD_DESC_END returns -92.
		ret *= 2;

		return ret;
	}
}
