/*
 * Puts a card's texture, loaded from the cheshen asset bundle, on the quad's material.
 */
using UnityEngine;

public class EnemyCard : MonoBehaviour
{
    public Renderer quadRenderer;

    internal void SetTexture(CardInfo cardInfo)
    {
        var cardTextureName = cardInfo.cardTextureName;
        // A card with no texture name takes the name of a random entry in enemyRandomCards; the
        // upper bound of Random.Range with ints is exclusive.
        if (string.IsNullOrEmpty(cardTextureName))
        {
            cardTextureName = CheshenMain.instance.enemyRandomCards[Random.Range(0, CheshenMain.instance.enemyRandomCards.Length)].cardTextureName;
        }
        var texture = Globe.cheshenAssetBundleManager.GetFromAssetBundle(cardTextureName, typeof(Texture)) as Texture;
        quadRenderer.material.mainTexture = texture;
    }
}
