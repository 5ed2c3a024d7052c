/*
 * Turns one pointer (the mouse in the editor, touches on devices) into one of three gestures:
 * dragging a box group, touching a box that has no group, or slicing across empty space. The first
 * frame of a press classifies the gesture with a 2D raycast at the touch point. While the pointer
 * stays down, the chosen action runs every frame; on release, a slice that never cut gets one last
 * try before everything resets. Slicing raycasts along the stroke to collect boxes of the first
 * group hit and finds the cut orientation and side. It then either rejects the cut as unbreakable
 * or flood-fills one side and hands both sides to BoxBase.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class TouchManager_back : MonoBehaviour
{
    /// <summary>
    /// Applied only to the press raycast; the stroke raycast in setBoxCollection uses no mask.
    /// </summary>
    public LayerMask layerMask;
    /// <summary>
    /// Instantiated from the Cursor resource on a press, moved with the pointer while slicing, and
    /// destroyed on release or on a static touch.
    /// </summary>
    private GameObject cursor;
    private Vector2 startTouchPos;
    private Vector2 endTouchPos;
    private bool mouseIsDown;
    /// <summary>
    /// True until the first frame of a press has been handled, and set again on release.
    /// </summary>
    private bool firstContact;
    /// <summary>
    /// Set after a cut is made, so the release branch does not try to slice again.
    /// </summary>
    private bool sliced;
    /// <summary>
    /// Set when firstBoxeBase.getClosed reports true; it also blocks the release-time retry.
    /// </summary>
    private bool isClosed;
    /// <summary>
    /// Either "horizontal" or "vertical", chosen by setSliceDirections from the nearest grouped box
    /// hit.
    /// </summary>
    private string sliceDirection;
    /// <summary>
    /// Side the stroke starts from: "top"/"bottom" for vertical cuts, "left"/"right" for horizontal
    /// ones.
    /// </summary>
    private string sliceStartPosition;
    /// <summary>
    /// Side of the first box that the cut falls on, as set by setSlicePos.
    /// </summary>
    private string slicePos;
    private string action;
    /// <summary>
    /// Group being dragged; stopDrag is called on it at release.
    /// </summary>
    private BoxBase currentBox;
    /// <summary>
    /// Group of the first grouped box the stroke hits; only its boxes are collected and cut.
    /// </summary>
    private BoxBase firstBoxeBase;
    private Box firstBox;
    private Box lastBox;
    /// <summary>
    /// Boxes of firstBoxeBase hit by the stroke, kept across the frames of one stroke in the order
    /// first hit.
    /// </summary>
    private System.Collections.Generic.List<Box> boxCollection;
    /// <summary>
    /// Boxes reached by the flood fill from firstBox, which become the separated part.
    /// </summary>
    private System.Collections.Generic.List<Box> sliceBoxCollection;
    /// <summary>
    /// Boxes in the row or column beyond the cut line; the flood fill treats them as walls.
    /// </summary>
    private System.Collections.Generic.List<Box> sliceBorderCollection;
    /// <summary>
    /// The four neighbor directions walked by the flood fill in setSliceBoxSelection.
    /// </summary>
    private UnityScript.Lang.Array dirStringList;

    public TouchManager_back()
    {
        this.firstContact = true;
        this.boxCollection = new System.Collections.Generic.List<Box>();
        this.sliceBoxCollection = new System.Collections.Generic.List<Box>();
        this.sliceBorderCollection = new System.Collections.Generic.List<Box>();
        this.dirStringList = new UnityScript.Lang.Array(new object[]
                                {
                                    "top",
                                    "bottom",
                                    "left",
                                    "right"
                                });
    }

    /// <summary>
    /// Runs on every press, but resets and creates a cursor only when none exists; release always
    /// destroys the cursor, so normally this runs.
    /// </summary>
    private void setDefaultProps()
    {
        if (!this.cursor)
        {
            this.currentBox = null;
            this.action = "stop";
            this.cursor = Object.Instantiate((GameObject)Resources.Load("Cursor", typeof(GameObject)));
        }
    }

    public virtual Vector2 getTouchPosition()
    {
        // Using the camera's distance to the z = 0 plane as depth puts the converted point on that
        // plane.
        float depth = -Camera.main.transform.position.z;
        Vector3 screenPos;
        if (Application.isEditor)
        {
            screenPos = Input.mousePosition;
        }
        else
        {
            // Only touch index 0 is used for the position, whichever touch changed the flag.
            screenPos = Input.GetTouch(0).position;
        }

        Vector3 inputPos = new Vector3(screenPos.x, screenPos.y, depth);
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(inputPos);
        return new Vector2(worldPos.x, worldPos.y);
    }

    public virtual void Update()
    {
        if (GameScreen.isFinished)
        {
            return;
        }

        Vector3 touchPos = Vector3.zero;
        if (Application.isEditor)
        {
            if (Input.GetMouseButtonDown(0))
            {
                this.mouseIsDown = true;
            }

            if (Input.GetMouseButtonUp(0))
            {
                this.mouseIsDown = false;
            }
        }
        else
        {
            Touch[] touches = Input.touches;
            // Every touch in the frame updates the same flag, so with several fingers the last
            // Began, Ended or Canceled phase in the array wins.
            for (int i = 0; i < touches.Length; i++)
            {
                if (touches[i].phase == TouchPhase.Began)
                {
                    this.mouseIsDown = true;
                }

                if (touches[i].phase == TouchPhase.Ended || touches[i].phase == TouchPhase.Canceled)
                {
                    this.mouseIsDown = false;
                }
            }
        }

        // While the pointer is down the current action runs every frame; otherwise the release
        // branch below runs.
        if (this.mouseIsDown)
        {
            touchPos = this.getTouchPosition();
            // Runs only on the first frame of a press: it clears the previous stroke's collections
            // and end boxes before classifying the new press.
            if (this.firstContact)
            {
                this.sliced = false;
                if (this.boxCollection != null)
                {
                    this.boxCollection.Clear();
                }

                if (this.sliceBoxCollection != null)
                {
                    this.sliceBoxCollection.Clear();
                }

                if (this.sliceBorderCollection != null)
                {
                    this.sliceBorderCollection.Clear();
                }

                this.firstBox = null;
                this.lastBox = null;
                this.firstBoxeBase = null;
                this.setDefaultProps();
                this.firstContact = false;
                this.isClosed = false;
                // A grouped Box starts a drag and hides the cursor, and a Box without a group
                // becomes a static touch. Missing every collider starts a slice from here; a
                // collider without a Box leaves action as it was.
                Ray2D ray = new Ray2D(new Vector2(touchPos.x, touchPos.y), new Vector3(0, 0, 1));
                RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 1f, this.layerMask.value);
                Collider2D hitCollider = hit.collider;
                if (hitCollider)
                {
                    Box box = hitCollider.transform.GetComponent<Box>();
                    if (box)
                    {
                        BoxBase boxBase = box.boxBase;
                        if (boxBase)
                        {
                            this.currentBox = boxBase;
                            this.currentBox.startDrag(touchPos);
                            this.action = "dragging";
                            this.cursor.gameObject.SetActive(false);
                        }
                        else
                        {
                            this.action = "touchStaticBox";
                        }
                    }
                }
                else
                {
                    this.action = "slicing";
                    this.startTouchPos = touchPos;
                }
            }

            // A static touch removes the cursor, so no slice trail is shown.
            if (this.action == "touchStaticBox")
            {
                if (this.cursor)
                {
                    UnityEngine.Object.Destroy(this.cursor);
                    this.cursor = null;
                }
            }
            else if (this.action == "dragging")
            {
                if (this.currentBox)
                {
                    this.currentBox.move(touchPos);
                }
            }
            else if (this.action == "slicing")
            {
                // The slice is tried every held frame. A cut made mid-stroke clears mouseIsDown,
                // so the next frame takes the release branch even with the pointer still down.
                if (this.cursor)
                {
                    float x = touchPos.x;
                    float y = touchPos.y;
                    this.cursor.transform.position = new Vector2(x, y);
                }

                this.endTouchPos = this.getTouchPosition();
                // Once the first group has proved unbreakable, collection stops for the rest of
                // the stroke.
                if (!this.firstBoxeBase || !this.firstBoxeBase.unbreakable)
                {
                    this.setBoxCollection();
                }
            }
        }
        else
        {
            if (this.currentBox)
            {
                this.currentBox.stopDrag();
                this.currentBox = null;
            }

            if (this.cursor)
            {
                UnityEngine.Object.Destroy(this.cursor);
                this.cursor = null;
            }

            // A stroke that has not cut or closed gets one last attempt using the release
            // position.
            if (this.action == "slicing" && !this.sliced && !this.isClosed)
            {
                this.endTouchPos = this.getTouchPosition();
                if (!this.firstBoxeBase || !this.firstBoxeBase.unbreakable)
                {
                    this.setBoxCollection();
                }
            }

            // Resetting here makes the next press classify the gesture again.
            this.action = "stop";
            this.firstContact = true;
        }
    }

    /// <summary>
    /// Gathers the boxes of the first hit group that lie along the start-to-end line. Only the
    /// first group hit is considered; boxes from other groups, or of none, are skipped.
    /// </summary>
    private void setBoxCollection()
    {
        // RaycastAll returns hits ordered by distance from startTouchPos, so boxes are visited
        // along the stroke.
        Vector2 direction = (this.endTouchPos - this.startTouchPos).normalized;
        float distance = Vector3.Distance(this.startTouchPos, this.endTouchPos);
        RaycastHit2D[] hits = Physics2D.RaycastAll(this.startTouchPos, direction, distance);
        if (hits.Length > 0)
        {
            int boxIndex = 0;
            for (int i = 0; i < hits.Length; i++)
            {
                RaycastHit2D hit = hits[i];
                Box box = hits[i].collider.transform.GetComponent<Box>();
                if (box && box.boxBase)
                {
                    if (!this.firstBoxeBase)
                    {
                        this.firstBoxeBase = box.boxBase;
                        // firstBoxeBase stays set after this, which makes Update skip collection
                        // for the rest of the stroke.
                        if (this.firstBoxeBase.unbreakable)
                        {
                            this.setAsUnbreakable();
                            return;
                        }
                    }

                    // Orientation is taken from the nearest grouped box hit on each call; boxIndex
                    // counts grouped boxes of any group.
                    if (boxIndex == 0)
                    {
                        this.setSliceDirections(hit, box);
                    }

                    if (box.boxBase == this.firstBoxeBase)
                    {
                        box.setCutPosition(hit, this.sliceDirection);
                        // Because boxCollection persists across frames, the Contains check keeps a
                        // box hit on several frames from being listed twice.
                        if (!this.boxCollection.Contains(box))
                        {
                            this.boxCollection.Add(box);
                        }
                    }

                    boxIndex++;
                }
            }

            if (this.boxCollection.Count > 0)
            {
                this.sliceCollection();
            }
        }
    }

    private void sliceCollection()
    {
        // No cut happens until getCutEnable reports that the stroke has crossed the whole group.
        if (this.boxCollection.Count <= 0 || !this.getCutEnable())
        {
            return;
        }

        // First and last in the order first hit, which is the stroke's order from its start.
        this.firstBox = this.boxCollection[0];
        this.lastBox = this.boxCollection[this.boxCollection.Count - 1];
        this.setSlicePos();
        if (this.sliceDirection == "vertical")
        {
            if (this.lastBox.transform.position.x == this.firstBox.transform.position.x)
            {
                this.slicePos = this.lastBox.cutPosition;
            }

            if (this.lastBox.transform.position.x < this.firstBox.transform.position.x)
            {
                this.slicePos = "left";
            }

            if (this.lastBox.transform.position.x > this.firstBox.transform.position.x)
            {
                this.slicePos = "right";
            }
        }
        else if (this.sliceDirection == "horizontal")
        {
            if (this.lastBox.transform.position.y == this.firstBox.transform.position.y)
            {
                this.slicePos = this.lastBox.cutPosition;
            }

            if (this.lastBox.transform.position.y < this.firstBox.transform.position.y)
            {
                this.slicePos = "bottom";
            }

            if (this.lastBox.transform.position.y > this.firstBox.transform.position.y)
            {
                this.slicePos = "top";
            }
        }

        // A cut that would separate two unbreakable neighbors with the same uid is rejected.
        if (this.getUnbreakable())
        {
            this.setAsUnbreakable();
        }
        else
        {
            // Border boxes are gathered before the fill, so the fill from firstBox stops at the
            // cut line.
            this.sliceBorderCollection.Clear();
            this.sliceBoxCollection.Clear();
            this.setSliceBorderCollection();
            this.sliceBoxCollection.Add(this.firstBox);
            this.setSliceBoxSelection(this.firstBox);
            // A cut proceeds only when the fill reached some but not all boxes of the group. If it
            // reached every box, the border did not split the group and nothing happens this
            // frame.
            if (this.sliceBoxCollection.Count > 0 && this.sliceBoxCollection.Count < this.firstBoxeBase.boxes.Count)
            {
                // When getClosed returns true, sliceClosedBoxBase splits the group by coordinates
                // instead of by the fill.
                this.isClosed = this.firstBoxeBase.getClosed(this.startTouchPos, this.endTouchPos, this.sliceDirection, this.sliceStartPosition);
                if (!this.isClosed)
                {
                    this.setSlice(false);
                }
                else
                {
                    this.mouseIsDown = false;
                    this.sliced = false;
                    this.sliceClosedBoxBase();
                }
            }
        }
    }

    private void setSlice(bool sliceAtHole)
    {
        SoundEffects.playSound("cut");
        // Clearing mouseIsDown ends the gesture, and setting sliced keeps the release branch from
        // cutting again.
        this.mouseIsDown = false;
        this.sliced = true;
        // Every group box outside the filled region goes to the remaining side.
        System.Collections.Generic.List<Box> remainingBoxes = new System.Collections.Generic.List<Box>();
        for (int i = 0; i < this.firstBoxeBase.boxes.Count; i++)
        {
            Box box = this.firstBoxeBase.boxes[i];
            if (!this.sliceBoxCollection.Contains(box))
            {
                remainingBoxes.Add(box);
            }
        }

        // Reads index 0, so at least one border box must have been collected before a cut.
        Vector2 borderPosition = this.sliceBorderCollection[0].gameObject.transform.localPosition;
        this.firstBoxeBase.sliceBoxes(this.sliceBoxCollection, remainingBoxes, this.sliceDirection, this.slicePos, borderPosition);
        this.firstBoxeBase.setSliceAnimations(this.firstBox, this.lastBox, this.sliceDirection, this.slicePos, this.sliceStartPosition);
    }

    /// <summary>
    /// Ends the gesture without a cut: it hides the group's marker and plays the stopped sound. The
    /// next frame then runs Update's release branch.
    /// </summary>
    private void setAsUnbreakable()
    {
        this.firstBoxeBase.hideMarker();
        SoundEffects.playSound("cutStopped");
        this.mouseIsDown = false;
        this.sliced = false;
    }

    /// <summary>
    /// Depth-first recursive flood fill from box through its four neighbors, skipping border boxes
    /// and boxes already collected. The caller adds the start box first, and recursion depth can
    /// reach the group's box count.
    /// </summary>
    private void setSliceBoxSelection(Box box)
    {
        for (int i = 0; i < this.dirStringList.length; i++)
        {
            object item = this.dirStringList[i];
            // Entries of the UnityScript array are objects, so any non-string is coerced before
            // being used as a direction.
            if (!(item is string))
            {
                item = RuntimeServices.Coerce(item, typeof(string));
            }

            string direction = (string)item;
            Box neighbor = box.getNeighbor(direction);
            if (neighbor && !this.sliceBorderCollection.Contains(neighbor) && !this.sliceBoxCollection.Contains(neighbor))
            {
                this.sliceBoxCollection.Add(neighbor);
                this.setSliceBoxSelection(neighbor);
            }
        }
    }

    /// <summary>
    /// For a vertical cut, collects group boxes in the column exactly one unit left or right of
    /// firstBox, as slicePos says, whose y lies between the first and last boxes' y. Horizontal
    /// cuts mirror this with rows and x. Example: firstBox (2,5), lastBox (2,1), start top,
    /// slicePos right gives boxes at x 3 with y from 1 to 5.
    /// </summary>
    private void setSliceBorderCollection()
    {
        float upperBound = 0;
        float lowerBound = 0;
        for (int i = 0; i < this.firstBoxeBase.boxes.Count; i++)
        {
            Box box = this.firstBoxeBase.boxes[i];
            if (this.sliceDirection == "vertical")
            {
                if (this.sliceStartPosition == "top")
                {
                    upperBound = this.firstBox.transform.position.y;
                    lowerBound = this.lastBox.transform.position.y;
                }
                else
                {
                    upperBound = this.lastBox.transform.position.y;
                    lowerBound = this.firstBox.transform.position.y;
                }

                // Exact float equality with a difference of 1 matches only boxes whose world
                // positions differ by exactly one unit.
                if ((this.slicePos == "left" && box.transform.position.x == this.firstBox.transform.position.x - 1)
                    || (this.slicePos == "right" && box.transform.position.x == this.firstBox.transform.position.x + 1))
                {
                    if (!(box.transform.position.y > upperBound) && !(box.transform.position.y < lowerBound))
                    {
                        this.sliceBorderCollection.Add(box);
                    }
                }
            }
            else if (this.sliceDirection == "horizontal")
            {
                if (this.sliceStartPosition == "left")
                {
                    upperBound = this.lastBox.transform.position.x;
                    lowerBound = this.firstBox.transform.position.x;
                }
                else
                {
                    upperBound = this.firstBox.transform.position.x;
                    lowerBound = this.lastBox.transform.position.x;
                }

                if ((this.slicePos == "top" && box.transform.position.y == this.firstBox.transform.position.y + 1)
                    || (this.slicePos == "bottom" && box.transform.position.y == this.firstBox.transform.position.y - 1))
                {
                    if (!(box.transform.position.x > upperBound) && !(box.transform.position.x < lowerBound))
                    {
                        this.sliceBorderCollection.Add(box);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Splits a closed group by position, not by connectivity: vertical left takes boxes at or
    /// right of firstBox's local x, and vertical right takes those at or left of it. Horizontal
    /// cuts do the same with y. Local positions are compared here, unlike the world positions used
    /// elsewhere.
    /// </summary>
    private void sliceClosedBoxBase()
    {
        // A new list replaces the fill result from sliceCollection.
        this.sliceBoxCollection = new System.Collections.Generic.List<Box>();
        bool breakable = true;
        for (int i = 0; i < this.firstBoxeBase.boxes.Count; i++)
        {
            Box box = this.firstBoxeBase.boxes[i];
            Box neighbor = null;
            if (this.sliceDirection == "vertical")
            {
                if (this.slicePos == "left" && !(box.transform.localPosition.x < this.firstBox.transform.localPosition.x))
                {
                    this.sliceBoxCollection.Add(box);
                }

                if (this.slicePos == "right" && !(box.transform.localPosition.x > this.firstBox.transform.localPosition.x))
                {
                    this.sliceBoxCollection.Add(box);
                }
            }
            else
            {
                if (this.slicePos == "bottom" && !(box.transform.localPosition.y < this.firstBox.transform.localPosition.y))
                {
                    this.sliceBoxCollection.Add(box);
                }

                if (this.slicePos == "top" && !(box.transform.localPosition.y > this.firstBox.transform.localPosition.y))
                {
                    this.sliceBoxCollection.Add(box);
                }
            }

            if (neighbor && box.unbreakable && neighbor.unbreakable && box.uid == neighbor.uid)
            {
                breakable = false;
            }
        }

        // Any selected box leads to a cut; an empty selection is treated as unbreakable.
        if (breakable && this.sliceBoxCollection.Count > 0)
        {
            this.setSlice(true);
        }
        else
        {
            this.setAsUnbreakable();
        }
    }

    /// <summary>
    /// Allows a cut only when the stroke has crossed the group end to end. The first collected box
    /// must have no neighbor on the start side and the last none on the far side. The pointer must
    /// also have reached the last box within 0.5. Example: a vertical cut from the top with the
    /// last box at y 1 needs endTouchPos.y at most 1.5. boxCollection must be non-empty.
    /// </summary>
    private bool getCutEnable()
    {
        bool cutEnable = false;
        Box first = this.boxCollection[0];
        Box last = this.boxCollection[this.boxCollection.Count - 1];
        Box firstNeighbor = null;
        Box lastNeighbor = null;
        if (this.sliceDirection == "vertical")
        {
            if (this.sliceStartPosition == "top")
            {
                firstNeighbor = first.getNeighbor("top");
                lastNeighbor = last.getNeighbor("bottom");
            }
            else if (this.sliceStartPosition == "bottom")
            {
                firstNeighbor = first.getNeighbor("bottom");
                lastNeighbor = last.getNeighbor("top");
            }
        }
        else if (this.sliceDirection == "horizontal")
        {
            if (this.sliceStartPosition == "left")
            {
                firstNeighbor = first.getNeighbor("left");
                lastNeighbor = last.getNeighbor("right");
            }
            else if (this.sliceStartPosition == "right")
            {
                firstNeighbor = first.getNeighbor("right");
                lastNeighbor = last.getNeighbor("left");
            }
        }

        float tolerance = 0.5f;
        // A group that continues past either end box blocks the cut whatever the pointer position.
        if (!firstNeighbor && !lastNeighbor)
        {
            if (this.sliceDirection == "vertical")
            {
                if ((this.sliceStartPosition == "top" && this.endTouchPos.y <= last.transform.position.y + tolerance)
                    || (this.sliceStartPosition == "bottom" && !(this.endTouchPos.y < last.transform.position.y - tolerance)))
                {
                    cutEnable = true;
                }
            }
            else if (this.sliceDirection == "horizontal")
            {
                if ((this.sliceStartPosition == "left" && this.endTouchPos.x >= last.transform.position.x - tolerance)
                    || (this.sliceStartPosition == "right" && !(this.endTouchPos.x > last.transform.position.x + tolerance)))
                {
                    cutEnable = true;
                }
            }
        }

        return cutEnable;
    }

    /// <summary>
    /// For collected boxes in the two columns or rows on either side of the cut line, looks across
    /// the line at the neighbor. Vertical with slicePos left, for example: boxes at firstBox.x look
    /// left and boxes at firstBox.x - 1 look right. Returns true if any such pair is unbreakable on
    /// both sides with equal uid.
    /// </summary>
    private bool getUnbreakable()
    {
        bool unbreakable = false;
        for (int i = 0; i < this.boxCollection.Count; i++)
        {
            Box box = this.boxCollection[i];
            Box neighbor = null;
            if (this.sliceDirection == "vertical")
            {
                if ((this.slicePos == "left" && box.transform.position.x == this.firstBox.transform.position.x)
                    || (this.slicePos == "right" && box.transform.position.x == this.firstBox.transform.position.x + 1))
                {
                    neighbor = box.getNeighbor("left");
                }

                if ((this.slicePos == "left" && box.transform.position.x == this.firstBox.transform.position.x - 1)
                    || (this.slicePos == "right" && box.transform.position.x == this.firstBox.transform.position.x))
                {
                    neighbor = box.getNeighbor("right");
                }
            }
            else
            {
                if ((this.slicePos == "top" && box.transform.position.y == this.firstBox.transform.position.y)
                    || (this.slicePos == "bottom" && box.transform.position.y == this.firstBox.transform.position.y - 1))
                {
                    neighbor = box.getNeighbor("top");
                }

                if ((this.slicePos == "top" && box.transform.position.y == this.firstBox.transform.position.y + 1)
                    || (this.slicePos == "bottom" && box.transform.position.y == this.firstBox.transform.position.y))
                {
                    neighbor = box.getNeighbor("bottom");
                }
            }

            if (neighbor && box.unbreakable && neighbor.unbreakable && box.uid == neighbor.uid)
            {
                unbreakable = true;
            }
        }

        return unbreakable;
    }

    /// <summary>
    /// Vertical cuts compare the last box's x with the first: left if it is further left, right if
    /// further right, otherwise the last box's own cutPosition from setCutPosition. Horizontal cuts
    /// use y with bottom and top.
    /// </summary>
    private void setSlicePos()
    {
        if (this.sliceDirection == "vertical")
        {
            if (this.lastBox.transform.position.x == this.firstBox.transform.position.x)
            {
                this.slicePos = this.lastBox.cutPosition;
            }

            if (this.lastBox.transform.position.x < this.firstBox.transform.position.x)
            {
                this.slicePos = "left";
            }

            if (this.lastBox.transform.position.x > this.firstBox.transform.position.x)
            {
                this.slicePos = "right";
            }
        }
        else if (this.sliceDirection == "horizontal")
        {
            if (this.lastBox.transform.position.y == this.firstBox.transform.position.y)
            {
                this.slicePos = this.lastBox.cutPosition;
            }

            if (this.lastBox.transform.position.y < this.firstBox.transform.position.y)
            {
                this.slicePos = "bottom";
            }

            if (this.lastBox.transform.position.y > this.firstBox.transform.position.y)
            {
                this.slicePos = "top";
            }
        }
    }

    /// <summary>
    /// Orientation comes from where the ray met the box relative to its center. A larger x offset
    /// means the stroke entered through a left or right side, so the cut is horizontal. Example: a
    /// hit at (2.5, 3.1) on a box at (2, 3) gives 0.5 &gt; 0.1, so horizontal. The start side then
    /// follows the stroke direction.
    /// </summary>
    private void setSliceDirections(RaycastHit2D hit, Box box)
    {
        if (Mathf.Abs(hit.point.x - box.transform.position.x) > Mathf.Abs(hit.point.y - box.transform.position.y))
        {
            this.sliceDirection = "horizontal";
            if (this.startTouchPos.x > this.endTouchPos.x)
            {
                this.sliceStartPosition = "right";
            }
            else
            {
                this.sliceStartPosition = "left";
            }
        }
        else
        {
            this.sliceDirection = "vertical";
            // An upward stroke starts at the bottom; a downward stroke, or one with equal y, is
            // treated as starting at the top.
            if (this.startTouchPos.y < this.endTouchPos.y)
            {
                this.sliceStartPosition = "bottom";
            }
            else
            {
                this.sliceStartPosition = "top";
            }
        }
    }
}
