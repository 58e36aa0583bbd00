/// <summary>
/// Kind of gate on a stage's road.
/// </summary>
public enum EtapeGateType
{
    GATE_TYPE_NONE,
    GATE_TYPE_START_LINE,
    GATE_TYPE_FINISH_LINE,
    GATE_TYPE_RESTOCK,
    GATE_TYPE_INTERMEDIATE_SPRINT,
    GATE_TYPE_POLKA_HC,
    GATE_TYPE_POLKA_1,
    GATE_TYPE_POLKA_2,
    GATE_TYPE_POLKA_3,
    GATE_TYPE_POLKA_4
}
