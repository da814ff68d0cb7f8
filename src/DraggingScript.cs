using UnityEngine;

public class DraggingScript : MonoBehaviour
{
    private bool dragging; // are we dragging an object
    private float distance; // distance between this object and the camera
    public GameObject not_picked_sprite, picked_sprite; // defines this object's sprite when picked and when not
    private Rigidbody rb;
    private GameManager gm;
    private CardScript last_touched_card;
    private bool touching;
    /**
     * Standard Start function in Unity, creates links to other objects that are used in this script.
     * */
    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody>();
        // gm stays null if nothing is tagged GameManager, and Update would then throw once a touch
        // happens.
        var gm_holders = GameObject.FindGameObjectsWithTag("GameManager");
        if(gm_holders.Length != 0)
            gm = gm_holders[0].GetComponent<GameManager>();
    }
    /**
     * standard Update function in Unity, checks if we are currenty dragging a card.
     * */
    void Update()
    {
        if (dragging)
        {
            // distance is measured from the camera at pickup, so the card follows the cursor at
            // that depth and z is then pinned to 0 to stay in the card plane.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Vector3 rayPoint = ray.GetPoint(distance);
            Vector3 newPosition = new Vector3(rayPoint.x, rayPoint.y, 0f);

            // MovePosition moves the Rigidbody so collisions with other cards are still reported
            // while dragging.
            rb.MovePosition(newPosition);
        }
        // if not dragging anymore (not holding a card), let the game manager know which card we placed this card on
        else if(touching)
        {
            // This runs on every frame while the card rests on another card after release;
            // GameManager's finished flag is what stops a repeat score.
            gm.ThisCardIsStackedWith(last_touched_card);
            win();
        }
    }
    private void win()
    {
    }
    /**
     * Called when we start touching some other card (not currently dragging)
     * @param card The other card we are touching
     * */
    private void TouchCard(CardScript card)
    {
        // While dragging, a new contact replaces the card; after release, the card being scored is
        // kept until OnCollisionExit of that card clears the flag.
        if (touching && !dragging) // Prevent updating a recently placed card
            return;
        touching = true;
        last_touched_card = card;
    }
    /**
     * Standard OnCollisionExit function in unity, called when we stop touching another collider (card in our case)
     * */
    private void OnCollisionExit(Collision collision)
    {
        // Only leaving the card held clears the flag, so crossing one card onto another still scores.
        if (collision.gameObject.GetComponent<CardScript>() == last_touched_card)
            touching = false;
    }
    /**
     * Standard OnCollisionEnter function in unity, called when we start touching another collider (card in our case)
     * We only want to work with touching cards, so we send it to TouchCard function so it can filter out other colliders
     * */
    void OnCollisionEnter(Collision collision)
    {
        // Collisions with objects that have no CardScript are ignored.
        CardScript card = collision.gameObject.GetComponent<CardScript>();
        if (card == null)
            return;
        TouchCard(card);
    }

    void OnMouseEnter()
    {
    }

    void OnMouseExit()
    {
    }

    /**
     * Standard OnMouseDown function in unity, called when we click on this card
     * We pick it up and start dragging it
     * */
    void OnMouseDown()
    {
        picked_sprite.SetActive(true);
        not_picked_sprite.SetActive(false);
        distance = Vector3.Distance(transform.position, Camera.main.transform.position);
        dragging = true;
    }
    /**
     * Standard OnMouseUp function in unity, called when we stop clikcing on this card
     * We stop dragging it
     * */
    void OnMouseUp()
    {
        picked_sprite.SetActive(false);
        not_picked_sprite.SetActive(true);
        dragging = false;
    }
}
