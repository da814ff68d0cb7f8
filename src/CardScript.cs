using UnityEngine;

public class CardScript : MonoBehaviour
{
    public enum COLOR {YELLOW, RED, GREEN, PINK};
    public enum SHAPE {CIRCLE, SQUARE, STAR, TRIANGLE};
    public int color_num; // color num
    public int shape_num; // shape num
    public int number_of_shapes; // number of shapes in the card
    public GameObject one_shape_card, two_shape_card, three_shape_card, four_shape_card;
    private Vector3 player_start_pos;
    private GameObject current_shapes;
    public Sprite[] shapes; // the shapes on a card
    public Color[] colors; // the possible colors of the card

    void Start()
    {
        // Only the card tagged Player is randomised; the target cards keep the values set on them.
        if(gameObject.tag != "Player")
            return;
        // Colours set in the inspector may have zero alpha, which would make the shapes invisible,
        // so alpha is forced to opaque.
        for (int i = 0; i < colors.Length; i++)
            colors[i].a = 1f;
        ShuffleCard();
    }

    /// <summary>
    /// Returns -1 for any other type string, which would throw once used as an array index.
    /// </summary>
    public int RandomNumber(string type)
    {
        int rand = -1;
        switch (type)
        {
            // [1, 5)
            case "NUMBER": rand = Random.Range(1, 5); break;
            // [0, number of colors)
            case "COLOR": rand = Random.Range(0, System.Enum.GetValues(typeof(COLOR)).Length); break;
            // [0, number of shapes)
            case "SHAPE": rand = Random.Range(0, System.Enum.GetValues(typeof(SHAPE)).Length); break;
            default: break;
        }
        return rand;
    }
    private GameObject GetCardType()
    {
        switch (number_of_shapes)
        {
            case 1:
                return one_shape_card;
            case 2:
                return two_shape_card;
            case 3:
                return three_shape_card;
            default:
                return four_shape_card;
        }
    }

    public void ShuffleCard()
    {
        // Always 1 to 4, so GetCardType's default branch is only reached for 4; any value above 4
        // would also get the four-shape prefab.
        number_of_shapes = RandomNumber("NUMBER");
        shape_num = RandomNumber("SHAPE");
        color_num = RandomNumber("COLOR");
        // change the current card to the correct number of shapes
        Transform tr = GetCardType().transform;
        // Each call adds a new copy under this card and keeps the old one, so repeated shuffles on
        // one card stack copies of the shapes.
        GameObject cur = Instantiate(tr.gameObject, tr.position, tr.rotation);
        cur.transform.parent = gameObject.transform;
        // change all the shapes on the card
        foreach (Transform card_part in cur.transform)
        {
            SpriteRenderer rend = card_part.gameObject.GetComponent<SpriteRenderer>();
            // shapes must be ordered like SHAPE and colors like COLOR, since the same random index
            // picks the sprite and the colour here.
            rend.sprite = shapes[shape_num];
            rend.color = colors[color_num];
        }
    }
}
