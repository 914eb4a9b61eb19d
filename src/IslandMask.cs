/*
 * Holds a 3D integer grid indexed [x][y][z] with a Coord offset. It converts the grid to a
 * comma-separated string of the offset, the three lengths, then every cell in x-then-y-then-z
 * order, and FromString rebuilds a grid from that layout. Projection collapses the z axis into one
 * flag per (x, y) column.
 */
using UnityEngine;
using System.Linq;

public class IslandMask
{

    public int[][][] mask;
    public Coord offset;

    public IslandMask(int[][][] mask, Coord offset)
    {
        this.mask = mask;
        this.offset = offset;
    }

    public override string ToString()
    {
        var xLen = mask.Length;
        // Lengths are read from the first row only, so the grid is treated as rectangular; an
        // empty array gives all zero lengths.
        var yLen = xLen == 0 ? 0 : mask[0].Length;
        var zLen = yLen == 0 ? 0 : mask[0][0].Length;
        // The header is six values: offset x, y, z, then the three lengths. Every value, including
        // the last cell, is followed by a comma.
        var ret = offset.x + "," + offset.y + "," + offset.z + "," + xLen + "," + yLen + "," + zLen + ",";
        for (int x = 0; x < xLen; x++) {
            for (int y = 0; y < yLen; y++) {
                for (int z = 0; z < zLen; z++) {
                    ret += mask[x][y][z] + ",";
                }
            }
        }
        return ret;
    }

    public static IslandMask FromString(string s)
    {
        // Empty entries are dropped, so the trailing comma that ToString writes adds no extra
        // value.
        var ints = s.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(l => ParseUtils.IntParseFast(l)).ToArray();
        var offset = new Coord(ints[0], ints[1], ints[2]);
        var xLen = ints[3];
        var yLen = ints[4];
        var zLen = ints[5];
        var mask = new int[xLen][][];
        for (int x = 0; x < xLen; x++) {
            mask[x] = new int[yLen][];
            for (int y = 0; y < yLen; y++) {
                mask[x][y] = new int[zLen];
                for (int z = 0; z < zLen; z++) {
                    // Flat index matches ToString's loop order: for lengths 2x3x4, cell (1,2,3) is
                    // 3 + 4*2 + 12*1 = 23, read from ints[29] after the six header values.
                    var i = z + zLen * y + yLen * zLen * x;
                    mask[x][y][z] = ints[6 + i];
                }
            }
        }
        return new IslandMask(mask, offset);
    }

    public IslandMask Projection()
    {
        var xLen = mask.Length;
        var yLen = xLen == 0 ? 0 : mask[0].Length;
        var zLen = yLen == 0 ? 0 : mask[0][0].Length;
        var newmask = new int[xLen][][];
        for (int x = 0; x < xLen; x++) {
            newmask[x] = new int[yLen][];
            for (int y = 0; y < yLen; y++) {
                // Each column becomes one cell: 1 if any z cell is nonzero, otherwise 0; the
                // offset is kept unchanged.
                newmask[x][y] = new int[1];
                for (int z = 0; z < zLen; z++) {
                    if (mask[x][y][z] != 0) {
                        newmask[x][y][0] = 1;
                        break;
                    }
                }
            }
        }
        return new IslandMask(newmask, offset);
    }

}
