/*
 * Reads a text pack file into pages and regions, then builds AtlasRegion objects, each with a
 * Sprite cut from its page's loaded texture. TextureAtlasData parses the file line by line and
 * sorts the regions by index. The TextureAtlas constructors chain down to load, which pairs each
 * Page with a Texture2D. Regions can also be added by hand with index -1 and looked up by name,
 * with or without an index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace texturePacker
{
	public class TextureAtlas
	{
		public class RegionComparer : IComparer<Region>
		{
			public RegionComparer(){}

			public int Compare(Region region1, Region region2)
			{
				int i1 = region1.index;
				// Unindexed regions (-1) count as the largest index, and i2 - i1 sorts in
				// descending order, so indexes 0, 3, -1 end up as -1, 3, 0.
				if (i1 == -1)
					i1 = int.MaxValue;
				int i2 = region2.index;
				if (i2 == -1)
					i2 = int.MaxValue;
				return i2 - i1;
			}
		}

		public class TextureAtlasData
		{
			public IList<Page> pages {get; set;}
			public IList<Region> regions {get; set;}
			/// <summary>
			/// A shared scratch buffer that every readTuple call overwrites, so both values must be
			/// parsed before the next call.
			/// </summary>
			public string[] tuple = new string[2];
			
			
			public TextureAtlasData(System.IO.FileStream packFile, string imagesDir, bool flip)
			{
				pages = new List<Page>();
				regions = new List<Region>();

				List<Region> tempRegions = new List<Region>();

                StreamReader reader = new StreamReader(packFile);
				try
                {
                    Page page = null;
                    while (true)
                    {
                        string line = reader.ReadLine();
                        if (line == null) break;
                        // A blank line closes the current page, so the next non-blank line is read
                        // as a new page's image name.
                        if (line.Trim().Length == 0)
                        {
                            page = null;
                        }
                        else if (page == null)
                        {
							// A page header is three lines after its name: a value line read into
							// name, a size tuple that is skipped, and a repeat line where x, y or
							// xy switches that axis to Repeat. Filters are always Nearest and the
							// format is always RGBA8888.
							string name = readValue(reader);
                            Format format = Format.RGBA8888;
                            readTuple(reader); // Size is only needed for runtime.

							TextureFilter min = TextureFilter.Nearest, max = TextureFilter.Nearest;
							string direction = readValue(reader);

							TextureWrapMode u = TextureWrapMode.Clamp, v = TextureWrapMode.Clamp;
							if (direction.Equals("x")){
								u = TextureWrapMode.Repeat;
                            }
							else if (direction.Equals("y")){
								v = TextureWrapMode.Repeat;
                            }
							else if (direction.Equals("xy")) {
								u = TextureWrapMode.Repeat;
								v = TextureWrapMode.Repeat;
                            }

							page = new Page(imagesDir + "/" + line, true, format, min, max, u, v);
							pages.Add(page);
                        }
                        else
                        {
                            // Any other line names a region and is followed by six lines in fixed
                            // order: rotate, xy, size, orig, offset and index. The orig and offset
                            // pixel values are divided into world units.
                            var rotate = Convert.ToBoolean(readValue(reader));

                            readTuple(reader);
                            int left = int.Parse(tuple[0]);
                            int top = int.Parse(tuple[1]);
                            readTuple(reader);
                            int width = int.Parse(tuple[0]);
                            int height = int.Parse(tuple[1]);

                            Region region = new Region();
                            region.page = page;
                            region.left = left;
                            region.top = top;
                            region.width = width;
                            region.height = height;
                            region.name = line;
                            region.rotate = rotate;
							
							readTuple(reader);
                            Vector2 originalWH = new Vector2((float)int.Parse(tuple[0]), (float)int.Parse(tuple[1]));
							region.originalWH.Set(originalWH.x / util.Global.pixelsToUnits, originalWH.y / util.Global.pixelsToUnits);
							
							readTuple(reader);
                            Vector2 offset = new Vector2((float)int.Parse(tuple[0]), (float)int.Parse(tuple[1]));
							region.offset.Set(offset.x / util.Global.pixelsToUnits, offset.y / util.Global.pixelsToUnits);
							
                            region.index = int.Parse(readValue(reader));
                            
                            if (flip)
                            	region.flip = true;
                            
                            tempRegions.Add(region);
                        }
                    }
				}
                catch(Exception e)
                {
					// A malformed line, or the end of the file partway through an entry, throws.
					// The stack trace is logged and parsing stops, but the pages and regions read
					// so far are still kept and sorted.
					Debug.Log(e.StackTrace);
				}
                finally
                {
					reader.Close();
				}
				
				RegionComparer regionComparer = new RegionComparer();
				tempRegions.Sort(regionComparer);
				for (int i = 0; i < tempRegions.Count; i++)
				{
					regions.Add(tempRegions[i]);
				}
			}
			
			public void readTuple(StreamReader reader)
            {
				string line = reader.ReadLine();
				int colon = line.IndexOf(':');
				int comma = line.IndexOf(',');
				// The line needs a colon and then a comma after it: "xy: 4, 8" gives "4" and "8".
				if (colon == -1 || comma == -1 || comma < colon + 1)
					throw new IndexOutOfRangeException();
				tuple[0] = line.Substring(colon + 1, comma - (colon + 1)).Trim();
				tuple[1] = line.Substring(comma + 1).Trim();
			}
			
			public String readValue(StreamReader reader)
            {
                string line = reader.ReadLine();
                int colon = line.IndexOf(':');
                if (colon == -1)
                    throw new IndexOutOfRangeException();
				return line.Substring(colon + 1).Trim();
			}
			
			public IList<Page> getPages()
			{
				return pages;
			}
			
			public IList<Region> getRegions()
			{
				return regions;
			}
		}


        HashSet<Texture2D> textures = new HashSet<Texture2D>();
        public IList<AtlasRegion> regions = new List<AtlasRegion>();

		public TextureAtlas(){}

		public TextureAtlas(string internalPackFile):this(new System.IO.FileStream(internalPackFile, System.IO.FileMode.Open), System.IO.Path.GetDirectoryName(internalPackFile))
		{}
		
		public TextureAtlas(System.IO.FileStream packFile, string imagesDir):this(packFile, imagesDir, false)
		{}
		
		public TextureAtlas(System.IO.FileStream packFile, string imagesDir, bool flip):this(new TextureAtlasData(packFile, imagesDir, flip))
		{}
		
		public TextureAtlas(TextureAtlasData data)
		{
			load(data);
		}
		
		private void load(TextureAtlasData data)
        {
            Dictionary<Page, Texture2D> pageToTexture = new Dictionary<Page, Texture2D>();
            Texture2D texture = null;
            foreach (Page page in data.pages)
            {
                // Page never sets texture itself, so unless something else did, each page gets an
                // empty 0x0 Texture2D. Every texture becomes Trilinear and Clamp, whatever filter
                // and wrap settings the page holds.
                if(page.texture == null)
                {
                    texture = new Texture2D(0, 0);
                }
                else
                {
                    texture = page.texture;
                }

                texture.filterMode = FilterMode.Trilinear;
                texture.wrapMode = TextureWrapMode.Clamp;

                this.textures.Add(texture);
                pageToTexture.Add(page, texture);
            }

            AtlasRegion region = null;
            foreach (Region r in data.regions)
            {
				region = new AtlasRegion(pageToTexture[r.page], r.left, r.top, r.width, r.height);
                region.index = r.index;
                region.name = r.name;
                region.offset = r.offset;
                region.originalWH = r.originalWH;
                region.rotate = r.rotate;
                if (r.flip)
                    region.flip(false, true);
                // The pack file counts top from the image's top edge, while Unity's Rect starts at
                // the bottom, so y is height - top - h: texture height 1024, top 10 and height 100
                // give y 914. The pivot is centered.
                region.sprite = Sprite.Create(r.page.textureFile, new Rect(r.left, r.page.textureFile.height - r.top - r.height, r.width, r.height), new Vector2(0.5f, 0.5f), util.Global.pixelsToUnits);
                regions.Add(region);
            }
        }
		
		private Texture2D CalculateTexture(Texture2D tex, int h, int w, float r, float cx, float cy, Texture2D sourceTex)
        {
			Color[] color = sourceTex.GetPixels(0, 0, sourceTex.width, sourceTex.height);
			for (int i = 0; i < h*w; i++)
			{
				// i walks the w-by-h grid row by row: with w 4, i 9 gives row 2 and column 1.
				// color[i] is read with the same indexing.
				int rowCoord = Mathf.FloorToInt(i / w);
				int colCoord = Mathf.FloorToInt(i - rowCoord * w);
				
				// Pixels within radius r of (cx, cy) keep the source color; all others become
				// transparent.
				if (r*r >= (colCoord-cx)*(colCoord-cx)+(rowCoord-cy)*(rowCoord-cy))
				{
					//we are inside circle				
					tex.SetPixel(colCoord, rowCoord, color[i]);
				}
				else
				{
					//we are outside
					tex.SetPixel(colCoord, rowCoord, Color.clear);
				}
			}
			
			tex.Resize(w, h);
			tex.Apply();
			return tex;
		}

		public AtlasRegion addRegion (string name, Texture2D texture, int x, int y, int width, int height){
			textures.Add(texture);
			AtlasRegion region = new AtlasRegion(texture, x, y, width, height);
			region.name = name;
			Vector2 originalWH = new Vector2((float)width / util.Global.pixelsToUnits, (float)height / util.Global.pixelsToUnits);
			region.originalWH = originalWH;
			
			// Index -1 marks a hand-added region. originalWH equals the packed size, so there is
			// no trim and offset stays zero.
			region.index = -1;
			
			regions.Add(region);
			return region;
		}
		
		public AtlasRegion addRegion (string name, TextureRegion textureRegion){
			return addRegion(name, textureRegion.texture, textureRegion.getRegionX(), textureRegion.getRegionY(), textureRegion.getRegionWidth(), textureRegion.getRegionHeight());
		}
		
		public IList<AtlasRegion> getRegions () {
			return regions;
		}
		
		public AtlasRegion findRegion (string name) {
			for (int i = 0; i < regions.Count; i++) {
				// Returns the first match in list order, as the shared instance rather than a
				// copy.
				if (regions[i].name.Equals(name)) return regions[i];
			}
			return null;
		}

		public AtlasRegion findRegion (string name, int index) {
			for (int i = 0; i < regions.Count; i++) {
				AtlasRegion region = regions[i];
				if (region.name.Equals(name) && region.index == index) return region;
			}
			return null;
		}

		// Returns a copied list.
		public IList<AtlasRegion> findRegions (string name) {
			List<AtlasRegion> matched = new List<AtlasRegion>();
			for (int i = 0; i < regions.Count; i++) {
				if (regions[i].name.Equals(name)) {
					matched.Add(new AtlasRegion(regions[i]));
				}
			}
			// Parsed regions are stored in descending index order, so reversing turns indexes 2,
			// 1, 0 into 0, 1, 2.
			matched.Reverse();
			return matched;
		}
    }
}
