/*
 * Sorts the blocks under one parent outward from a center marker and flags pieces that are not
 * joined to it. GetChildren first cuts the children down to one block per x/z column and destroys
 * overlapping blocks. Sort then walks square rings from GenerateCoordinates around the center, at
 * the center's height. Each block it finds goes into a connected list if it touches one already
 * there, or into a pending list. Pending blocks are retried until none attach; any left over are
 * lifted and a popup reports failure. Sort works over two clicks, and the button label holds the
 * state between them.
 */
using Class;
using System;
using System.Collections.Generic;
using System.Drawing;
using TMPro;
using UnityEngine;
using System.Linq;

public class BlockSort : MonoBehaviour
{
    public GameObject blocks;
    public GameObject center;
    public GameObject sortBtn;
    public TMP_Text sortBtnTxt;
    /// <summary>
    /// Block edge length and ring step. Neighbours are looked for exactly this far away on x, y or
    /// z, and blocks left unattached are raised by five times this value.
    /// </summary>
    public int size = 2;


    // blocks 하위에 있는 block들의 정보를 가져와 Drop 처리 (괴리가 있는 블럭들 도출)
    public List<GameObject> GetChildren(GameObject go)
    {
        // 하위 리스트
        List<GameObject> list = new List<GameObject>();

        // Columns are matched by x and z truncated to int. The first block met in each column is
        // the one kept in the list, or the block that survives it when it is destroyed.
        foreach (Transform tran in go.transform)
        {
            // Positions are truncated, not rounded, so x values of -0.5 and 0.5 both give 0 and
            // fall in the same column.
            GameObject find = list.Find(
                (item) =>
                    (int)item.transform.position.x == (int)tran.position.x
                    && (int)item.transform.position.z == (int)tran.position.z
            );

            // Drop에 대한 처리
            if (find)
            {
                // y값이 다른 경우
                if (!Mathf.Approximately(Math.Abs(find.transform.position.y - tran.position.y), (float)size))
                {
                    // 가상의 면에 떨어져 있는 경우 위에 놓인 블럭 파괴
                    if (Math.Floor(tran.position.y) == tran.position.y)
                    {
                        // Destroy is deferred to the end of the frame, so the destroyed object
                        // would still match later Find calls unless it is replaced in the list
                        // here. The block resting at an integer y becomes the column's kept block.
                        UnityEngine.MonoBehaviour.Destroy(find);
                        list[list.IndexOf(find)] = tran.gameObject;
                    }
                    // 블럭이 놓인 경우 밑에 있는 가장 가까운 블럭 파괴
                    else
                    {
                        UnityEngine.MonoBehaviour.Destroy(tran.gameObject);
                    }
                }
                // y값이 같은 경우
                else
                {
                    // Reached when the two blocks are one size apart vertically. With a nonzero
                    // size the newer block is then neither destroyed nor added, so it is left out
                    // of sorting.
                    if (find.transform.position.y - tran.position.y == 0)
                    {
                        // 어느거 삭제하든 상관 없음
                        UnityEngine.MonoBehaviour.Destroy(tran.gameObject);
                    }
                }
            }
            else
            {
                // Only blocks whose column had not been seen yet are added here; a later block in
                // an occupied column only takes the place of a destroyed one above.
                list.Add(tran.gameObject);
            }
        }

        // Holds at most one block per column, because a block is only added to an unseen column
        // and otherwise only replaces an entry.
        return list;
    }


    /// <summary>
    /// 면 크기를 이용하여 일정 간격으로 좌표를 생성함
    /// </summary>
    /// <param name="x">시작 지점</param>
    /// <param name="size">블럭 크기 (간격)</param>
    /// <returns>좌표 리스트</returns>
    public static List<Point> GenerateCoordinates(int x, int size)
    {
        // Traces the square ring at distance x around the origin, stepping by size. For x=2 and
        // size=2 the steps give (-2,2),(0,2),(2,2), then
        // (2,0),(2,-2),(0,-2),(-2,-2),(-2,0),(-2,2). The first point repeats as the last one, so
        // it is removed, leaving 8 points. A ring has 8*(x/size) points, and x=0 gives an empty
        // list.
        int start_x = x * -1 - size;
        int start_y = x;

        List<Point> coordinates = new List<Point>();

        // The top side has one extra point because it covers both corners, and each later side
        // starts from the corner where the previous side ended.
        for (int i = 0; i < (x / size) * 2 + 1; i++)
        {
            coordinates.Add(new Point(start_x += size, start_y));
        }
        for (int i = 0; i < (x / size) * 2; i++)
        {
            coordinates.Add(new Point(start_x, start_y -= size));
        }
        for (int i = 0; i < (x / size) * 2; i++)
        {
            coordinates.Add(new Point(start_x -= size, start_y));
        }
        for (int i = 0; i < (x / size) * 2; i++)
        {
            coordinates.Add(new Point(start_x, start_y += size));
        }

        coordinates.RemoveAt(0);

        return coordinates;
    }

    /// <summary>
    /// The button label is the state. With "Sort" the first click shows the center marker and
    /// switches to "center"; the next click hides the marker, sorts and restores "Sort". Any other
    /// label does nothing.
    /// </summary>
    public void Sort()
    {
        // 정렬중이 아닌 경우
        if (sortBtnTxt.text == "Sort")
        {
            center.SetActive(true);
            sortBtnTxt.text = "center";
        }
        else if (sortBtnTxt.text == "center")
        {
            center.SetActive(false);

            // length is the ring radius and grows by size on each pass. pb holds the candidates,
            // sb the blocks linked to the center, and eb the blocks met before any neighbour in
            // sb.
            int length = size;
            List<GameObject> pb = GetChildren(blocks);
            List<GameObject> sb = new List<GameObject>();
            List<GameObject> eb = new List<GameObject>();

            // If no block sits at the center, sb starts empty, nothing can attach, every ring
            // block lands in eb and the retry loop ends in the failure branch.
            GameObject center_block = pb.Find((item) => IsAtCenter(item));

            if (center_block && center_block.transform.parent.name == blocks.name) sb.Add(center_block);

            // Stops once every pb block is placed or the radius passes 400. Blocks whose height
            // differs from the center's are never visited, so when any exist only the radius limit
            // ends the loop, and those blocks are neither lifted nor reordered.
            while (length < 400 + size && sb.Count + eb.Count < pb.Count)
            {
                foreach (Point coordinate in GenerateCoordinates(length, size))
                {
                    // Ring offsets are added to the truncated center position. For example, a
                    // center at (10.3, 0, 4.7) and offset (2,-2) match a block with int x 12 and
                    // int z 2 at the center's int height.
                    GameObject block = pb.Find((item) => (int)item.transform.position.x == coordinate.X + (int)center.transform.position.x &&
                            (int)item.transform.position.z == coordinate.Y + (int)center.transform.position.z &&
                            (int)item.transform.position.y == (int)center.transform.position.y);

                    if (block && block.transform.parent.name == blocks.name)
                    {
                        // b1 to b4 are horizontal neighbours already in sb, and b5 and b6 look one
                        // size above and below. A block attaches when it touches a block accepted
                        // from an inner ring or earlier in the same ring.
                        GameObject b1 = sb.Find((item) => (int)item.transform.position.x == (int)block.transform.position.x &&
                                (int)item.transform.position.z == (int)block.transform.position.z + size);

                        GameObject b2 = sb.Find((item) => (int)item.transform.position.x == (int)block.transform.position.x &&
                                (int)item.transform.position.z == (int)block.transform.position.z - size);

                        GameObject b3 = sb.Find((item) => (int)item.transform.position.x == (int)block.transform.position.x - size &&
                                (int)item.transform.position.z == (int)block.transform.position.z);

                        GameObject b4 = sb.Find((item) => (int)item.transform.position.x == (int)block.transform.position.x + size &&
                                (int)item.transform.position.z == (int)block.transform.position.z);

                        GameObject b5 = sb.Find((item) => (int)item.transform.position.x == (int)block.transform.position.x &&
                                (int)item.transform.position.z == (int)block.transform.position.z &&
                                (int)item.transform.position.y == (int)block.transform.position.y + size);

                        GameObject b6 = sb.Find((item) => (int)item.transform.position.x == (int)block.transform.position.x &&
                                (int)item.transform.position.z == (int)block.transform.position.z &&
                                (int)item.transform.position.y == (int)block.transform.position.y - size);

                        // Order within a ring matters: a block reached before its only attached
                        // neighbour goes to eb and must wait for the retry loop.
                        if (b1 || b2 || b3 || b4 || b5 || b6) sb.Add(block);
                        else eb.Add(block);
                    }
                }
                length += size;
            }

            bool isBreak = false;

            // eb is retried until it is empty or a pass adds nothing. consecutiveMisses reaching eb's
            // size ends the loop.
            while (sb.Count < pb.Count && eb.Count > 0 && !isBreak)
            {
                // Example: with 3 blocks in eb and none attaching, the count goes 1, 2, 3 and
                // breaks on the third. A hit resets the count and shrinks eb, so later misses are
                // compared against the smaller size.
                int consecutiveMisses = 0;

                // Iterates a copy because matched blocks are removed from eb during the pass.
                foreach (GameObject block in eb.ToList())
                {
                    GameObject b1 = sb.Find((item) => (int)item.transform.position.x == (int)block.transform.position.x &&
                            (int)item.transform.position.z == (int)block.transform.position.z + size);

                    GameObject b2 = sb.Find((item) => (int)item.transform.position.x == (int)block.transform.position.x &&
                            (int)item.transform.position.z == (int)block.transform.position.z - size);

                    GameObject b3 = sb.Find((item) => (int)item.transform.position.x == (int)block.transform.position.x - size &&
                            (int)item.transform.position.z == (int)block.transform.position.z);

                    GameObject b4 = sb.Find((item) => (int)item.transform.position.x == (int)block.transform.position.x + size &&
                            (int)item.transform.position.z == (int)block.transform.position.z);

                    GameObject b5 = sb.Find((item) => (int)item.transform.position.x == (int)block.transform.position.x &&
                            (int)item.transform.position.z == (int)block.transform.position.z &&
                            (int)item.transform.position.y == (int)block.transform.position.y + size);

                    GameObject b6 = sb.Find((item) => (int)item.transform.position.x == (int)block.transform.position.x &&
                            (int)item.transform.position.z == (int)block.transform.position.z &&
                            (int)item.transform.position.y == (int)block.transform.position.y - size);

                    consecutiveMisses++;

                    if (b1 || b2 || b3 || b4 || b5 || b6)
                    {
                        consecutiveMisses = 0;
                        eb.RemoveAt(eb.IndexOf(block));
                        sb.Add(block);
                    }
                    else if (consecutiveMisses >= eb.Count)
                    {
                        // The current pass still finishes, so later blocks in it can still attach;
                        // the flag only stops the outer loop.
                        isBreak = true;
                    }
                }
            }

            if (isBreak)
            {
                foreach (GameObject block in eb)
                {
                    // Left-over blocks are raised by five block sizes so the loose pieces stand
                    // out, and they are kept out of the reordering below.
                    block.transform.position = new Vector3(block.transform.position.x, block.transform.position.y + (size * 5), block.transform.position.z);
                }
                Save.SA.PopupMessage("떨어져 있는 블럭이 있어 정렬을 진행할 수 없습니다.");
            }
            else
            {
                Save.SA.PopupMessage("모든 블럭을 성공적으로 정렬하였습니다.");
            }

            foreach (GameObject block in sb)
            {
                // Moving each sb block to the end in turn leaves them as the last children in
                // attachment order, center first, with all other children ahead of them.
                block.transform.SetAsLastSibling();
            }

            sortBtnTxt.text = "Sort";
        }
    }

    /// <summary>
    /// Compares truncated coordinates on all three axes, the same way the ring search does.
    /// </summary>
    private bool IsAtCenter(GameObject item)
    {
        return (int)item.transform.position.x == (int)center.transform.position.x &&
            (int)item.transform.position.z == (int)center.transform.position.z &&
            (int)item.transform.position.y == (int)center.transform.position.y;
    }
}
