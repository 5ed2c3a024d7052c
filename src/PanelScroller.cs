/*
 * Scrolls a separate target object along x by dragging and flinging. A trigger box collider marks
 * this object's touch zone, but only its vertical band is tested. Each frame Update reads touches
 * on devices or the mouse in the editor: a press inside the band anchors a drag, holding moves the
 * target with the pointer, and release turns recent movement into a speed. While breaking is set,
 * decelerate slides the target each frame. checkEndPosition tweens the target back with iTween
 * once it passes either end. init must run before Update, because Update dereferences target.
 */
using UnityEngine;

[System.Serializable]
public class PanelScroller : MonoBehaviour
{
    private bool mouseIsDown;
    private BoxCollider boxCollider;
    private float panelHeight;
    /// <summary>
    /// Pointer x from the previous held frame; setSwipDirection compares the current x against it.
    /// </summary>
    private float lastSwipePos;
    /// <summary>
    /// Target x at the press, or at the last reversal of swipe direction; stopMove measures fling
    /// distance from here.
    /// </summary>
    private float startPos;
    /// <summary>
    /// Direction of the previous frame, kept so that a frame with no x change keeps the old
    /// direction.
    /// </summary>
    private int lastSwipDirection;
    /// <summary>
    /// -1 while the pointer moves right and +1 while it moves left; decelerate subtracts a step
    /// scaled by it, so the fling continues the drag's direction.
    /// </summary>
    private int swipDirection;
    private GameObject target;
    /// <summary>
    /// Rightmost allowed target x; checkEndPosition returns the target here when it goes past it.
    /// </summary>
    private float panelOffset;
    private float targetWidth;
    /// <summary>
    /// Target x when the drag was anchored; movePanel compares against it to decide clickEnable.
    /// </summary>
    private float startXPos;
    private float startYPos;
    /// <summary>
    /// Pointer-to-target gap fixed at anchoring, so the target moves by exactly the pointer's x
    /// change.
    /// </summary>
    private float offsetX;
    private float endOffset;
    private float div;
    public bool clickEnable;
    /// <summary>
    /// On release, the target's travel since lastXPos was sampled; stopMove then rescales it into
    /// the fling strength.
    /// </summary>
    private float speed;
    /// <summary>
    /// Target x, resampled every 8th held frame; it starts at -100000 until the first press.
    /// </summary>
    private float lastXPos;
    /// <summary>
    /// Whether the current press began inside the vertical band; hold and release handling run only
    /// when it is true.
    /// </summary>
    private bool hitBounce;
    private Vector2 mousePos;
    private Vector2 lastMousePos;
    /// <summary>
    /// Set once a gesture turns out to be mainly horizontal; until then the target does not follow
    /// the pointer.
    /// </summary>
    public bool isMoving;
    /// <summary>
    /// True while a fling is running; Update calls decelerate each frame while it is set.
    /// </summary>
    public bool breaking;
    /// <summary>
    /// True from the start of a return tween until onMoveBack runs; a new press or stopScroller
    /// clears it.
    /// </summary>
    public bool moveBack;
    /// <summary>
    /// World x of the screen's right edge, captured in init and used in both end-limit formulas.
    /// </summary>
    public float screenWidth;

    public PanelScroller()
    {
        this.clickEnable = true;
        // Sentinel starting value for lastXPos, replaced on the first press.
        this.lastXPos = -100000;
    }

    /// <summary>
    /// Stores the target and scroll limits, then sets this object up as a trigger collider of
    /// size.x by size.y at position.
    /// </summary>
    public virtual void init(GameObject target, float panelHeight, Vector2 size, Vector2 position, float panelOffset, float targetWidth, float endOffset)
    {
        this.target = target;
        this.panelOffset = panelOffset;
        this.panelHeight = panelHeight;
        this.targetWidth = targetWidth;
        this.endOffset = endOffset;
        this.screenWidth = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0f, 0f)).x;
        this.gameObject.AddComponent(typeof(BoxCollider));
        this.gameObject.name = "scrollButton";
        this.gameObject.transform.position = position;
        this.boxCollider = this.gameObject.GetComponent(typeof(BoxCollider)) as BoxCollider;
        this.boxCollider.isTrigger = true;
        // Collider size is a Vector3 struct, so each axis is changed on a copy, and the copy is
        // assigned back to take effect.
        Vector3 colliderSize = this.boxCollider.size;
        colliderSize.x = size.x;
        this.boxCollider.size = colliderSize;
        colliderSize = this.boxCollider.size;
        colliderSize.y = size.y;
        this.boxCollider.size = colliderSize;
    }

    public virtual void setVisibility(bool @bool)
    {
        this.gameObject.SetActive(@bool);
    }

    /// <summary>
    /// The null check lets activate run before init has created the collider.
    /// </summary>
    public virtual void activate()
    {
        this.gameObject.SetActive(true);
        if (this.boxCollider)
        {
            this.boxCollider.enabled = true;
        }
    }

    public virtual void deactivate()
    {
        if (this.boxCollider)
        {
            this.boxCollider.enabled = false;
        }

        this.gameObject.SetActive(false);
        this.mouseIsDown = false;
    }

    public virtual void onMouseDown()
    {
        this.mouseIsDown = true;
    }

    public virtual void onMouseUp()
    {
        this.mouseIsDown = false;
    }

    /// <summary>
    /// Input is read before the fling step, so a press this frame clears breaking before decelerate
    /// could move the target.
    /// </summary>
    public virtual void Update()
    {
        if (!Application.isEditor)
        {
            this.UpdateMobil();
        }
        else
        {
            this.UpdateEditor();
        }

        if (this.breaking)
        {
            this.decelerate();
        }
    }

    /// <summary>
    /// True when the pointer's world y lies within panelHeight/2 of this object's y, with the edges
    /// included; x is not tested. Example: object y 2 and panelHeight 3 accept y from 0.5 to 3.5.
    /// </summary>
    private bool checkBounds()
    {
        bool inBounds = false;
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
        Vector2 pointerPos = new Vector2(worldPos.x, worldPos.y);
        if (!(pointerPos.y > this.gameObject.transform.position.y + this.panelHeight / 2)
            && !(pointerPos.y < this.gameObject.transform.position.y - this.panelHeight / 2))
        {
            inBounds = true;
        }

        return inBounds;
    }

    /// <summary>
    /// Press, hold and release are checked in that order within one frame, so a press always
    /// anchors the drag before any move or stopMove in the same frame.
    /// </summary>
    private void UpdateEditor()
    {
        if (Input.GetMouseButtonDown(0))
        {
            this.hitBounce = this.checkBounds();
            if (this.hitBounce)
            {
                this.isMoving = false;
                this.breaking = false;
                this.startPos = this.target.transform.position.x;
                this.lastXPos = this.target.transform.position.x;
                Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
                this.mousePos = new Vector2(worldPos.x, worldPos.y);
                this.lastSwipePos = this.mousePos.x;
                this.startYPos = this.mousePos.y;
                this.setStartPosition();
            }
        }

        // Clearing breaking every held frame stops any fling as long as the pointer stays down.
        if (Input.GetMouseButton(0) && this.hitBounce)
        {
            this.breaking = false;
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            this.mousePos = new Vector2(worldPos.x, worldPos.y);
            this.movePanel();
            this.setSwipDirection();
            // Sampling every 8th frame makes the release speed the target's travel over up to the
            // last 8 frames, not just the last frame.
            if (Time.frameCount % 8 == 0)
            {
                this.lastXPos = this.target.transform.position.x;
                this.lastMousePos = this.mousePos;
            }
        }

        if (Input.GetMouseButtonUp(0) && this.hitBounce)
        {
            this.speed = Mathf.Abs(this.target.transform.position.x - this.lastXPos);
            this.stopMove();
        }
    }

    /// <summary>
    /// Each touch in the array goes through the same press/hold/release checks and writes the same
    /// fields, so with several fingers the touch processed last decides the state. Stationary
    /// touches also count as held, and setSwipDirection then keeps the previous direction.
    /// </summary>
    private void UpdateMobil()
    {
        Touch[] touches = Input.touches;
        for (int i = 0; i < touches.Length; i++)
        {
            if (touches[i].phase == TouchPhase.Began)
            {
                this.hitBounce = this.checkBounds();
                if (this.hitBounce)
                {
                    this.isMoving = false;
                    this.breaking = false;
                    this.startPos = this.target.transform.position.x;
                    this.lastXPos = this.target.transform.position.x;
                    Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector2(touches[i].position.x, touches[i].position.y));
                    this.mousePos = new Vector2(worldPos.x, worldPos.y);
                    this.startYPos = this.mousePos.y;
                    this.lastSwipePos = this.mousePos.x;
                    this.setStartPosition();
                }
            }

            if ((touches[i].phase == TouchPhase.Moved || touches[i].phase == TouchPhase.Stationary) && this.hitBounce)
            {
                this.breaking = false;
                Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector2(touches[i].position.x, touches[i].position.y));
                this.mousePos = new Vector2(worldPos.x, worldPos.y);
                this.movePanel();
                this.setSwipDirection();
                if (Time.frameCount % 8 == 0)
                {
                    this.lastXPos = this.target.transform.position.x;
                    this.lastMousePos = this.mousePos;
                }
            }

            if ((touches[i].phase == TouchPhase.Ended || touches[i].phase == TouchPhase.Canceled) && this.hitBounce)
            {
                this.speed = Mathf.Abs(this.target.transform.position.x - this.lastXPos);
                this.stopMove();
            }
        }
    }

    /// <summary>
    /// Stops any tween on the target, including a return tween, and re-anchors the drag at the
    /// current target and pointer positions.
    /// </summary>
    private void setStartPosition()
    {
        iTween.Stop(this.target);
        this.moveBack = false;
        this.setClickenable(true);
        this.startXPos = this.target.transform.position.x;
        this.lastXPos = this.target.transform.position.x;
        // Example: target at -2, pointer at 1 and panelOffset 0.5 give offsetX 3.5; if the pointer
        // then moves to 1.5, movePanel yields newX -1.5, the same 0.5 shift.
        this.offsetX = this.mousePos.x - this.target.transform.position.x + this.panelOffset;
        this.lastMousePos = this.mousePos;
    }

    public virtual void movePanel()
    {
        // Scrolling starts only once the horizontal pointer change since lastMousePos exceeds the
        // vertical change. Re-anchoring at that moment keeps the target from jumping by the
        // distance moved before the gesture was recognised.
        if (!this.isMoving && Mathf.Abs(this.mousePos.x - this.lastMousePos.x) > Mathf.Abs(this.mousePos.y - this.lastMousePos.y))
        {
            this.setStartPosition();
            this.isMoving = true;
        }

        float newX = this.mousePos.x - this.offsetX + this.panelOffset;
        if (this.isMoving)
        {
            Vector3 targetPos = this.target.transform.position;
            targetPos.x = newX;
            this.target.transform.position = targetPos;
        }

        // Clicks stay enabled only while newX is within 0.2 of startXPos, e.g. startXPos -3 allows
        // -3.2 to -2.8. This runs even before isMoving is set.
        if (newX < this.startXPos - 0.2f || !(newX <= this.startXPos + 0.2f))
        {
            this.setClickenable(false);
        }
        else
        {
            this.setClickenable(true);
        }
    }

    public virtual void setClickenable(bool @bool)
    {
        this.clickEnable = @bool;
    }

    /// <summary>
    /// Tracks pointer direction each held frame. When the direction flips, startPos is reset to the
    /// current target x, so the fling distance counts only travel since the last reversal.
    /// </summary>
    private void setSwipDirection()
    {
        if (this.mousePos.x > this.lastSwipePos)
        {
            this.swipDirection = -1;
        }
        else if (this.mousePos.x < this.lastSwipePos)
        {
            this.swipDirection = 1;
        }
        else if (this.mousePos.x == this.lastSwipePos)
        {
            this.swipDirection = this.lastSwipDirection;
        }

        if (this.lastSwipDirection != this.swipDirection)
        {
            this.startPos = this.target.transform.position.x;
        }

        this.lastSwipDirection = this.swipDirection;
        this.lastSwipePos = this.mousePos.x;
    }

    /// <summary>
    /// Ends a drag. If the target is past an end, checkEndPosition has already started a 0.2 s
    /// return and no fling starts; otherwise a positive speed starts decelerate.
    /// </summary>
    public virtual void stopMove()
    {
        float distance = Mathf.Abs(this.startPos - this.target.transform.position.x);
        this.isMoving = false;
        bool inBounds = this.checkEndPosition(0.2f);
        this.breaking = false;
        // The expression equals speed times distance. Example: 0.5 units of sampled travel and 4
        // units since startPos give 2.
        this.speed = this.speed * 8 * (distance / 8);
        if (inBounds)
        {
            // Capped at 4.6, so the fling starts at no more than e^4.6, about 99.5 units per
            // second.
            if (this.speed > 4.6f)
            {
                this.speed = 4.6f;
            }

            if (this.speed > 0)
            {
                this.breaking = true;
            }
        }
    }

    /// <summary>
    /// Each frame speed falls by 2 per second and the target moves e^speed units per second in
    /// swipDirection, so the motion slows exponentially.
    /// </summary>
    public virtual void decelerate()
    {
        this.speed = this.speed - Time.deltaTime * 2;
        float step = Mathf.Exp(this.speed) * Time.deltaTime * this.swipDirection;
        Vector3 targetPos = this.target.transform.position;
        targetPos.x = this.target.transform.position.x - step;
        this.target.transform.position = targetPos;
        // The fling is cut short and a 0.6 s return is requested once the target passes
        // panelOffset plus 3 on the right, or leaves the left limit computed here;
        // checkEndPosition then picks the stop point.
        if (this.target.transform.position.x > this.panelOffset + 3
            || !(Mathf.Abs(this.target.transform.position.x - this.screenWidth - this.panelOffset) <= this.targetWidth - this.panelOffset - 8 + this.endOffset))
        {
            this.breaking = false;
            this.checkEndPosition(0.6f);
        }

        // Stops once the frame step is at most 1e-05; at 60 frames a second this needs speed below
        // about -7.4, so motion keeps slowing past speed zero.
        if (!(step * this.swipDirection > 1e-05f))
        {
            this.breaking = false;
        }
    }

    /// <summary>
    /// Returns whether the target is inside the scroll range. When it is not, it tweens the
    /// target's x over time seconds to panelOffset on the right or to the computed left stop, and
    /// sets moveBack.
    /// </summary>
    public virtual bool checkEndPosition(float time)
    {
        float endX = this.target.transform.position.x;
        bool inBounds = true;
        if (this.target.transform.position.x > this.panelOffset)
        {
            endX = this.panelOffset;
            inBounds = false;
        }
        else if (!(Mathf.Abs(this.target.transform.position.x - this.screenWidth - this.panelOffset) <= this.targetWidth - this.screenWidth - this.panelOffset - 2.88f + this.endOffset))
        {
            endX = -(this.targetWidth - this.screenWidth * 2 - this.panelOffset) + 2.88f - this.endOffset;
            inBounds = false;
        }

        if (!inBounds)
        {
            this.moveBack = true;
            // onCompleteTarget is this object, so iTween calls onMoveBack here and not on the
            // target.
            iTween.MoveTo(this.target, iTween.Hash(new object[]
                                    {
                                        "x",
                                        endX,
                                        "easeType",
                                        "easeOutQuad",
                                        "time",
                                        time,
                                        "onComplete",
                                        "onMoveBack",
                                        "onCompleteTarget",
                                        this.gameObject
                                    }));
        }

        return inBounds;
    }

    public virtual void onMoveBack()
    {
        this.moveBack = false;
    }

    /// <summary>
    /// Halts both a running return tween and a fling without touching input state.
    /// </summary>
    public virtual void stopScroller()
    {
        iTween.Stop(this.target);
        this.moveBack = false;
        this.breaking = false;
    }

    /// <summary>
    /// Destroys the collider, the object and this component; Unity completes the destruction after
    /// the current frame.
    /// </summary>
    public virtual void deleteItem()
    {
        this.mouseIsDown = false;
        UnityEngine.Object.Destroy(this.boxCollider);
        UnityEngine.Object.Destroy(this.gameObject);
        UnityEngine.Object.Destroy(this);
    }
}
