/*
 * Works on a hex grid in offset coordinates, where a cell's six neighbours depend on whether its
 * row is even or odd. CollectRingPoint walks depth-first from a start cell through cells that are
 * not windmills. Each step goes to a cell that shares a windmill neighbour with the cell it came
 * from, so the linked list traces the free cells around windmill clusters in visit order.
 * groupWindmillNeighbor splits a windmill list into connected groups. It repeatedly takes one cell
 * and flood-fills through findAllNeighbor, which removes each cell it finds from a working copy.
 * All lookups are linear scans of lists, and both searches recurse once for each newly added cell.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public sealed class FindRingPoint
{
    public struct OffsetCoord
    {
        public readonly int col;
        public readonly int row;

        public OffsetCoord(int col, int row)
        {
            this.col = col;
            this.row = row;
        }

        public enum DirectionOffset
        {
            RIGHT,    
            UP_RIGHT,
            UP_LEFT,
            LEFT,
            BOT_LEFT,
            BOT_RIGHT
        }

        public static int EVEN = 1;
        public static int ODD = -1;

        /// <summary>
        /// Row 0 serves even rows and row 1 serves odd rows, and the six columns follow the
        /// DirectionOffset order. A negative y means up: from even cell (2,2), UP_RIGHT gives
        /// (2,1), while from odd cell (2,1) it gives (3,0).
        /// </summary>
        public static Vector2Int[,] directions =
        {
            {new Vector2Int(1, 0), new Vector2Int(0, -1), new Vector2Int(-1, -1), new Vector2Int(-1, 0), new Vector2Int(-1, 1), new Vector2Int(0, 1)},
            {new Vector2Int(1, 0), new Vector2Int(1, -1), new Vector2Int(0, -1), new Vector2Int(-1, 0), new Vector2Int(0, 1), new Vector2Int(1, 1)}
        };
        public static OffsetCoord Neighbor(OffsetCoord hex, int direction)
        {

            // Masking with 1 also maps negative odd rows to 1, so row -1 uses the odd-row table.
            // The direction must be 0 to 5, or the array index throws.
            int parity = hex.row & 1;
            Vector2Int coord = directions[parity,direction];

            return new OffsetCoord(hex.col + coord.x, hex.row + coord.y);
        }

        public static Vector2Int NeighborVector(Vector2Int hex, int direction)
        {
            // Same lookup as Neighbor, but on a Vector2Int with y as the row.
            int parity = hex.y & 1;
            Vector2Int coord = directions[parity, direction];
            return new Vector2Int(hex.x + coord.x, hex.y + coord.y);
        }

        
    }

    public static LinkedList<Vector2Int> CollectRingPoint(Vector2Int startPos, List<Vector2Int> windmill)
    {
        LinkedList<Vector2Int> link = new LinkedList<Vector2Int>();

        // The start cell goes in first without being checked against the windmill list; every
        // later cell is added at most once.
        link.AddLast(startPos);
        findRingPoint(startPos, link, windmill);
        return link; 
    }

  

    private static void findRingPoint(Vector2Int searchPos,LinkedList<Vector2Int> link,  List<Vector2Int> windmill)
    {
        for (int i = 0; i < 6; i++)
        {
            Vector2Int neighbor = OffsetCoord.NeighborVector(searchPos, i);
            // The neighbour must be free, must share at least one windmill neighbour with the
            // current cell so the path stays beside windmills, and must not already be listed. The
            // last test is what stops the recursion from revisiting cells.
            if ( ! isWindmillPos(neighbor, windmill) && existSameWindmillNeighbor(neighbor, searchPos,  windmill) && !existLinkedPos(neighbor, link))
            {
                link.AddLast(neighbor);
                findRingPoint(neighbor, link, windmill);
            }
        }
    }

    private static bool isWindmillPos(Vector2Int pos, List<Vector2Int> windmill)
    {
        foreach (Vector2Int _pos in windmill)
        {
            if (pos.x == _pos.x && pos.y == _pos.y)
                return true;
        }

        return false;
    }


    private static bool existSameWindmillNeighbor(Vector2Int posleft, Vector2Int posRight, List<Vector2Int> windmill)
    {

        List<Vector2Int> leftNeighborWindmill = collectAllWindmillPos(posleft, windmill);
        List<Vector2Int> rightNeighborWindmill = collectAllWindmillPos(posRight, windmill);

        int sameCount = 0;
        foreach (Vector2Int left in leftNeighborWindmill)
        {
            foreach (Vector2Int right in rightNeighborWindmill)
            {
                if (left.x == right.x && left.y == right.y)
                {
                    sameCount++;
                }
            }
        }
        // Two adjacent cells have exactly two common neighbours, so a count of 2 means both are
        // windmills. This is logged, but it still counts as shared.
        if (sameCount > 1)
        {
            Debug.LogError("exist same windmill count =" + sameCount);
        }


        return (sameCount != 0);
    }

    private static List<Vector2Int> collectAllWindmillPos(Vector2Int pos, List<Vector2Int> windmill)
    {
        List<Vector2Int> windmillPos = new List<Vector2Int>();
        Vector2Int neighbor;
        for (int i = 0; i < 6; i++)
        {
            neighbor = OffsetCoord.NeighborVector(pos, i);

            if (isWindmillPos(neighbor, windmill))
            {
                windmillPos.Add(neighbor);
            }
        }

        return windmillPos;
    }

    private static bool existLinkedPos(Vector2Int pos, LinkedList<Vector2Int> link)
    {
        var current = link.First;
        while (current != null)
        {
            var next = current.Next;
            Vector2Int value = current.Value;
            if (value.x == pos.x && value.y == pos.y)
                return true;
            current = next;
        }
        return false;
    }

    /// <summary>
    /// True only when destPos is one of the six neighbours of pos; a cell is not its own neighbour.
    /// </summary>
    public static bool isNeighbor(Vector2Int pos, Vector2Int destPos)
    {
        Vector2Int neighbor;
        for (int i = 0; i < 6; i++)
        {
            neighbor = OffsetCoord.NeighborVector(pos, i);
            if (neighbor.x == destPos.x && neighbor.y == destPos.y)
                return true;
        }
        return false;
    }

    public static List<Vector2Int>[] groupWindmillNeighbor(List<Vector2Int> windmillList)
    {
        List<List<Vector2Int>> groupList = new List<List<Vector2Int>>();

        int count = 1;
        // Empty input gives an empty array. Otherwise the work runs on a copy, so the caller's
        // list is left untouched. For example, (0,0), (1,0) and (5,5) give [(0,0),(1,0)] and
        // [(5,5)], because (1,0) is RIGHT of (0,0).
        if (windmillList.Count == 0)
        {
            return groupList.ToArray();
        }
            
        List<Vector2Int> copyWindmillList = new List<Vector2Int>(windmillList);
        while (true)
        {
            List<Vector2Int> collect = new List<Vector2Int>();

            Vector2Int begin = copyWindmillList[0];
            // Removing begin before the fill keeps it from being found again. Remove drops only
            // one entry, so a duplicated cell is cleared by findAllNeighbor if it has a windmill
            // neighbour, or else becomes its own one-cell group.
            copyWindmillList.Remove(begin);
            collect.Add(begin);

            findAllNeighbor(begin, copyWindmillList, collect);
            
            if (collect.Count != 0)
            {
                groupList.Add(collect);
            }
            else
            {
                Debug.LogError("startpos x= "+begin.x+" y="+begin.y+" can't get group! count ="+copyWindmillList.Count+" collect count ="+collect.Count);
            }
            // Each pass removes at least begin from the copy, so the loop ends once the copy is
            // empty.
            if (copyWindmillList.Count == 0)
            {
                break;
            }
            count++;
        }

        return groupList.ToArray();
        
    }

    public static void findAllNeighbor(Vector2Int searchPos, List<Vector2Int> windmillList, List<Vector2Int> collectList)
    {

        for (int i = 0; i < 6; i++)
        {
            Vector2Int neighbor = OffsetCoord.NeighborVector(searchPos, i);
            // The cell leaves windmillList before it joins collectList, so each windmill cell is
            // consumed once. The collectList check matters only when the list holds a cell twice.
            if (isWindmillPosAndDRemove(neighbor, windmillList))
            {
                bool isExist = false;
                foreach (Vector2Int item in collectList)
                {
                    if (item.x == neighbor.x && item.y == neighbor.y)
                    {
                        isExist = true;
                        break;
                    }
                }

                if (!isExist)
                {
                    collectList.Add(neighbor);
                    findAllNeighbor(neighbor, windmillList, collectList);
                }
            }
        }
    }

    /// <summary>
    /// Removes only the first matching entry and reports whether one was found.
    /// </summary>
    public static bool isWindmillPosAndDRemove(Vector2Int pos, List<Vector2Int> windmill)
    {
        bool isExist = false;
        Vector2Int removePos = new Vector2Int(0, 0);
        foreach (Vector2Int _pos in windmill)
        {
            if (pos.x == _pos.x && pos.y == _pos.y)
            {
                removePos = _pos;
                isExist = true;
                break;
            }
        }
        if (isExist)
        {
            windmill.Remove(removePos);
        }
        return isExist;
    }


}
