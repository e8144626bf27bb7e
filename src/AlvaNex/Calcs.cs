/*
 * Grid and time helpers. GetNeighboursIndexes returns the in-bounds (x, y) cells around a cell.
 * GetNeighboursIndexesFromCenterByCorner works on row-major flat IDs and puts -1 in any slot that
 * falls off the map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlvaNex
{
	public static class Calcs
	{
		public static int MinutesToDays(int minutes)
		{
			// Divides in floats and then truncates. For example, 2000 minutes is 1.39 days and
			// returns 1.
			return (int) (minutes / 60f / 24f);
		}
		
		public static List<int[,]> GetNeighboursIndexes(int sourceXID, int sourceYID, int xSize, int ySize, int offset = 1)
		{
			List<int[,]> indexes = new List<int[,]>();
			
			for (int x = -offset; x <= offset; x++)
			{
				for (int y = -offset; y <= offset; y++)
				{
					if (x == 0 && y == 0) continue;
					
					int xID = sourceXID + x;
					int yID = sourceYID + y;

					if (xID >= 0 && yID >= 0 && xID < xSize && yID < ySize)
					{
						indexes.Add(new int[1, 2]{{xID, yID}});
					}
				}
			}
			
			return indexes;
		}
		
		public static int[] GetNeighboursIndexesFromCenterByCorner(int idCenter, int mapSizeX, int mapSizeY, int sizeX, int sizeY)
		{
			int[] ids = new int[sizeX * sizeY - 1];
			
			// Decodes a row-major ID. On a 10-wide map, idCenter 23 gives idY 2 and idX 3.
			int idY = (int) idCenter / mapSizeX;
			int idX = idCenter - idY * mapSizeX;
			
			// With sizeX 3 the window starts at idX - 1. For odd sizes the centre is skipped,
			// which is why the array length is sizeX * sizeY - 1.
			int initialY = (int)(idY - (sizeY - 1) / 2);
			int initialX = (int)(idX - (sizeX - 1) / 2);
			
			int index = 0;
			
			for (int y = 0; y < sizeY; y++)
			{
				for (int x = 0; x < sizeX; x++)
				{
					int realX = initialX + x;
					int realY = initialY + y;

					if (realX == idX && realY == idY)
					{
						continue;
					}

					ids[index] = realX < 0 || realY < 0 || realX >= mapSizeX || realY >= mapSizeY ? -1 : mapSizeX * realY + realX;
                    
					index++;
				}
			}
			
			return ids;
		}
	}
}
