/*
 * The AI of the two-part arcology boss. Each part is an actor of its own and chooses its moves as
 * any enemy does; this component names both parts so that the boss moves can animate the other
 * part (the brain during the arms' double attack, the arms after the brain's defence).
 */
namespace Code.Game.Battle.Actions.EnemyAI
{
    public class ArcologyBoss : BaseEnemyAi
    {
        public Actor Brain;
        public Actor Arms;
    }
}
