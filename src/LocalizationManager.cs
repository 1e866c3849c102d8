/*
 * Returns the game's on-screen text in one of seven languages, and any language without its own
 * branch gets English. Every getter reads the private lang property, which reads the player's
 * stored language from Managers.PlayerManager on first use and then keeps it. Later calls reuse
 * that cached value until ResetLanguage clears it, so code that changes the stored language must
 * call ResetLanguage before new text appears. GetDefaultLanguage does not use that cache; it maps
 * the device's system language onto the supported set. Methods that take an enum or star data
 * choose a message by that argument first and then by language, and they return an empty string
 * for values they do not handle.
 */
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
    /// <summary>
    /// The cached language, where null means it has not been read yet, so the next read of lang
    /// goes back to PlayerManager. It is nullable because every SystemLanguage value is a real
    /// choice and none can serve as a "not loaded" marker.
    /// </summary>
    private SystemLanguage? _lang = null;

    /// <summary>
    /// Maps the device language to a supported one and returns it as the enum's int value. A system
    /// language of German returns (int)SystemLanguage.German, while Japanese or Unknown falls to
    /// the default and returns (int)SystemLanguage.English. It neither reads nor changes the cached
    /// lang.
    /// </summary>
    public int GetDefaultLanguage()
    {
        SystemLanguage systemLanguage = Application.systemLanguage;
        switch (systemLanguage)
        {
            // These six cases fall through to one return, so each supported language maps to
            // itself. A language added here without a branch in the getters below would still get
            // English text from them.
            case SystemLanguage.Spanish:
            case SystemLanguage.German:
            case SystemLanguage.Italian:
            case SystemLanguage.French:
            case SystemLanguage.Russian:
            case SystemLanguage.Portuguese:
                return (int)systemLanguage;
            default:
                return (int)SystemLanguage.English;
        }
    }

    /// <summary>
    /// Loads on the first read and then stays fixed for the life of this component, even if
    /// PlayerManager's setting changes, until ResetLanguage runs. The stored value is cast straight
    /// to SystemLanguage, so it must hold the enum's number, the same form that GetDefaultLanguage
    /// returns.
    /// </summary>
    private SystemLanguage lang
    {
        get
        {
            if (!_lang.HasValue)
            {
                _lang = (SystemLanguage)Managers.PlayerManager.language.Value;
            }
            return _lang.Value;
        }
    }

    /// <summary>
    /// Drops the cached language so that the next getter call reads PlayerManager again. Without
    /// this call after the stored language changes, text keeps coming in the old language.
    /// </summary>
    public void ResetLanguage()
    {
        _lang = null;
    }

    /// <summary>
    /// Only five languages have a branch here, so Portuguese, like every other unmatched value,
    /// falls through to "USE".
    /// </summary>
    public string GetUSE()
    {
        if (lang == SystemLanguage.Spanish)
            return "USAR";
        if (lang == SystemLanguage.German)
            return "VERWENDEN";
        if (lang == SystemLanguage.Italian)
            return "USA";
        if (lang == SystemLanguage.French)
            return "UTILISER";
        if (lang == SystemLanguage.Russian)
            return "ИСП.";

        return "USE";
    }

    /// <summary>
    /// Each comparison reads lang again, and after the first load that is only a read of the cached
    /// field.
    /// </summary>
    public string GetUSING()
    {
        if (lang == SystemLanguage.Spanish)
            return "EN USO";
        if (lang == SystemLanguage.German)
            return "VERWENDET";
        if (lang == SystemLanguage.Italian)
            return "IN USO";
        if (lang == SystemLanguage.French)
            return "UTILISÉ";
        if (lang == SystemLanguage.Russian)
            return "В ИСП.";
        if (lang == SystemLanguage.Portuguese)
            return "USANDO";

        return "USING";
    }

    /// <summary>
    /// French and English use the same word, so both return "Score".
    /// </summary>
    public string GetSCORE()
    {
        if (lang == SystemLanguage.Spanish)
            return "Puntuación";
        if (lang == SystemLanguage.German)
            return "Punkte";
        if (lang == SystemLanguage.Italian)
            return "Punteggio";
        if (lang == SystemLanguage.French)
            return "Score";
        if (lang == SystemLanguage.Russian)
            return "Счёт";
        if (lang == SystemLanguage.Portuguese)
            return "Pontuação";

        return "Score";
    }

    /// <summary>
    /// Any language without a branch, Japanese for example, returns "Success!".
    /// </summary>
    public string GetSUCCESS()
    {
        if (lang == SystemLanguage.Spanish)
            return "¡Éxito!";
        if (lang == SystemLanguage.German)
            return "Erfolg!";
        if (lang == SystemLanguage.Italian)
            return "Successo";
        if (lang == SystemLanguage.French)
            return "Réussi";
        if (lang == SystemLanguage.Russian)
            return "Успех!";
        if (lang == SystemLanguage.Portuguese)
            return "Sucesso";

        return "Success!";
    }

    /// <summary>
    /// These texts are uppercase, unlike the mixed-case texts from GetSUCCESS and GetPAUSE.
    /// </summary>
    public string GetFAILED()
    {
        if (lang == SystemLanguage.Spanish)
            return "FALLIDO";
        if (lang == SystemLanguage.German)
            return "NIEDERLAGE";
        if (lang == SystemLanguage.Italian)
            return "FALLITI";
        if (lang == SystemLanguage.French)
            return "ÉCHOUÉ";
        if (lang == SystemLanguage.Russian)
            return "НЕУДАЧА";
        if (lang == SystemLanguage.Portuguese)
            return "FALHOU";

        return "FAILED";
    }

    /// <summary>
    /// Names the paused state; the uppercase "PAUSE" used for the path booster comes from
    /// GetPathBooster.
    /// </summary>
    public string GetPAUSE()
    {
        if (lang == SystemLanguage.Spanish)
            return "En pausa";
        if (lang == SystemLanguage.German)
            return "Pause";
        if (lang == SystemLanguage.Italian)
            return "Pausa";
        if (lang == SystemLanguage.French)
            return "En pause";
        if (lang == SystemLanguage.Russian)
            return "Пауза";
        if (lang == SystemLanguage.Portuguese)
            return "Pausado";

        return "Paused";
    }

    /// <summary>
    /// Returns the whole how-to-play text as one uppercase string per language with no line breaks,
    /// so the text component that shows it decides where lines wrap.
    /// </summary>
    public string GetInstructions()
    {
        if (lang == SystemLanguage.Spanish)
            return "TOCA PARA DISPARAR. COMBINA 3 O MÁS GEMAS DEL MISMO COLOR PARA QUE DESAPAREZCAN. DESTRUYE TODAS LAS GEMAS DE LA CADENA ANTES DE QUE LLEGUE AL FINAL. TOCA EN CAÑÓN PARA CAMBIAR ENTRE LA GEMA ACTUAL Y LA SIGUIENTE. USA POTENCIADORES PARA DESPEJAR EL TABLERO CON MÁS RAPIDEZ.";
        if (lang == SystemLanguage.German)
            return "TIPPE ZUM SCHIESSEN. KOMBINIERE 3 ODER MEHR GLEICHE EDELSTEINE, UM SIE ZU ENTFERNEN. ZERSTÖRE ALLE EDELSTEINE IN DER KETTE, BEVOR SIE DAS ENDE ERREICHT. TIPPE AUF DIE KANONE, UM ZWISCHEN DEM AKTUELLEN UND DEM NÄCHSTEN EDELSTEIN UMZUSCHALTEN. VERWENDE POWER-UPS, UM DAS SPIELFELD SCHNELLER ZU LEEREN.";
        if (lang == SystemLanguage.Italian)
            return "TOCCA PER SPARARE. ABBINA 3 O PIÙ GEMME DELLO STESSO COLORE PER ELIMINARLE. DISTRUGGI TUTTE LE GEMME DELLA CATENA PRIMA CHE ARRIVI ALLA FINE. TOCCA IL CANNONE PER PASSARE DALLA GEMMA ATTUALE A QUELLA SUCCESSIVA. USA I POTENZIAMENTI PER ELIMINARE LE GEMME PIÙ VELOCEMENTE.";
        if (lang == SystemLanguage.French)
            return "TOUCHEZ POUR TIRER. ASSOCIEZ AU MOINS 3 GEMMES DE MÊME COULEUR POUR LES ÉLIMINER. DÉTRUISEZ TOUTES LES GEMMES DE LA CHAÎNE AVANT QU'ELLE N'ATTEIGNE LA FIN. TOUCHEZ LE CANON POUR BASCULER ENTRE LA GEMME ACTUELLE ET LA SUIVANTE. UTILISEZ DES BONUS POUR VIDER LE PLATEAU PLUS RAPIDEMENT.";
        if (lang == SystemLanguage.Russian)
            return "НАЖМИТЕ, ЧТОБЫ ВЫСТРЕЛИТЬ. СОСТАВЛЯЙТЕ РЯДЫ ИЗ 3 ИЛИ БОЛЕЕ ДРАГОЦЕННЫХ КАМНЕЙ ОДНОГО ЦВЕТА, ЧТОБЫ УНИЧТОЖИТЬ ИХ. УНИЧТОЖЬТЕ ВСЕ ДРАГОЦЕННЫЕ КАМНИ В ЦЕПОЧКЕ ДО ТОГО, КАК ОНА ДОЙДЕТ ДО КОНЦА. НАЖМИТЕ НА ПУШКУ, ЧТОБЫ ПЕРЕКЛЮЧАТЬСЯ МЕЖДУ ТЕКУЩИМ И СЛЕДУЮЩИМ ДРАГОЦЕННЫМ КАМНЕМ. ИСПОЛЬЗУЙТЕ БОНУСЫ, ЧТОБЫ БЫСТРЕЕ ОЧИСТИТЬ ДОСКУ.";
        if (lang == SystemLanguage.Portuguese)
            return "TOQUE PARA ATIRAR. COMBINE 3 OU MAIS GEMAS DA MESMA COR PARA ELIMINÁ-LAS. DESTRUA TODAS AS GEMAS DA CORRENTE ANTES QUE ELA CHEGUE AO FIM. TOQUE NO CANHÃO PARA TROCAR A GEMA ATUAL E A PRÓXIMA. USE POWER-UPS PARA LIMPAR O TABULEIRO MAIS RÁPIDO.";

        return "TAP TO SHOOT. MATCH 3 OR MORE SAME-COLOURED GEMS TO ELIMINATE THEM. DESTROY ALL GEMS IN THE CHAIN BEFORE IT HITS THE END. TAP THE CANNON TO SWAP BETWEEN THE CURRENT AND NEXT GEM. USE POWER-UPS TO CLEAR THE BOARD FASTER.";
    }

    /// <summary>
    /// German and English both return "LEVEL".
    /// </summary>
    public string GetLEVEL()
    {
        if (lang == SystemLanguage.Spanish)
            return "NIVEL";
        if (lang == SystemLanguage.German)
            return "LEVEL";
        if (lang == SystemLanguage.Italian)
            return "LIVELLO";
        if (lang == SystemLanguage.French)
            return "NIVEAU";
        if (lang == SystemLanguage.Russian)
            return "УРОВЕНЬ";
        if (lang == SystemLanguage.Portuguese)
            return "NÍVEL";

        return "LEVEL";
    }

    /// <summary>
    /// Each language has a whole phrase here, because prefixing GetLEVEL would not give the right
    /// word order in every language; Italian, for example, is "LIVELLO BONUS".
    /// </summary>
    public string GetBONUSLEVEL()
    {
        if (lang == SystemLanguage.Spanish)
            return "NIVEL DE BONIFICACIÓN";
        if (lang == SystemLanguage.German)
            return "BONUSLEVEL";
        if (lang == SystemLanguage.Italian)
            return "LIVELLO BONUS";
        if (lang == SystemLanguage.French)
            return "NIVEAU BONUS";
        if (lang == SystemLanguage.Russian)
            return "БОНУСНЫЙ УРОВЕНЬ";
        if (lang == SystemLanguage.Portuguese)
            return "NÍVEL DE BÔNUS";

        return "BONUS LEVEL";
    }

    /// <summary>
    /// Builds the goal text for one level star: star.condition chooses the message and star.value
    /// is inserted into it. For example, in English a Score star with value 5000 gives "Get 5000
    /// score", and a LongestCombo star with value 4 gives "Reach combo x4".
    /// </summary>
    public string GetLevelStarCondition(LevelStarData star)
    {
        int value = star.value;
        switch (star.condition)
        {
            // This text contains no number, so star.value has no effect on it.
            case LevelStarCondition.CompleteLevel:
                if (lang == SystemLanguage.Spanish)
                    return "Destruye todas las gemas de la cadena.";
                if (lang == SystemLanguage.German)
                    return "Zerstöre alle Edelsteine in der Kette";
                if (lang == SystemLanguage.Italian)
                    return "Distrugge tutte le gemme della catena";
                if (lang == SystemLanguage.French)
                    return "Détruit tous les bijoux de la chaîne";
                if (lang == SystemLanguage.Russian)
                    return "Уничтожьте все драгоценности в цепочке";
                if (lang == SystemLanguage.Portuguese)
                    return "Destrua todas as gemas da corrente";

                return "Destroy all jewels in the chain";
            case LevelStarCondition.LongestCombo:
                if (lang == SystemLanguage.Spanish)
                    return $"Consigue un combo x{value}";
                if (lang == SystemLanguage.German)
                    return $"Erziele eine x{value}-Kombo";
                if (lang == SystemLanguage.Italian)
                    return $"Raggiungi la combo x{value}";
                if (lang == SystemLanguage.French)
                    return $"Atteignez le combo x{value}";
                if (lang == SystemLanguage.Russian)
                    return $"Достичь комбо x{value}";
                if (lang == SystemLanguage.Portuguese)
                    return $"Alcance um combo x{value}";

                return $"Reach combo x{value}";
            case LevelStarCondition.NumberOfCombos:
                // The singular form is used only for exactly one combo. Any other value, including
                // 0 or a negative number, takes the plural strings below, so value 0 in English
                // gives "At least 0 combos".
                if (value == 1)
                {
                    if (lang == SystemLanguage.Spanish)
                        return "Al menos 1 combo";
                    if (lang == SystemLanguage.German)
                        return "Mindestens 1 Combo";
                    if (lang == SystemLanguage.Italian)
                        return "Almeno 1 combo";
                    if (lang == SystemLanguage.French)
                        return "Au moins 1 combo";
                    if (lang == SystemLanguage.Russian)
                        return "По меньшей мере 1 комбо";
                    if (lang == SystemLanguage.Portuguese)
                        return "Pelo menos 1 combo";

                    return "At least 1 combo";
                }

                if (lang == SystemLanguage.Spanish)
                    return $"Al menos {value} combos";
                if (lang == SystemLanguage.German)
                    return $"Mindestens {value} Combos";
                // Italian uses the same word in singular and plural, so only the number differs
                // from the one-combo text.
                if (lang == SystemLanguage.Italian)
                    return $"Almeno {value} combo";
                if (lang == SystemLanguage.French)
                    return $"Au moins {value} combos";
                if (lang == SystemLanguage.Russian)
                    return $"Не менее {value} комбинаций";
                if (lang == SystemLanguage.Portuguese)
                    return $"Pelo menos {value} combos";

                return $"At least {value} combos";
            case LevelStarCondition.Score:
                if (lang == SystemLanguage.Spanish)
                    return $"Obtén {value} puntos";
                if (lang == SystemLanguage.German)
                    return $"Erziele {value} Punkte";
                if (lang == SystemLanguage.Italian)
                    return $"Ottieni {value} punti";
                if (lang == SystemLanguage.French)
                    return $"Marquez {value} points";
                if (lang == SystemLanguage.Russian)
                    return $"Набрать {value} очков";
                if (lang == SystemLanguage.Portuguese)
                    return $"Obtenha {value} pontos";

                return $"Get {value} score";
            // A condition with no case here, including any added to the enum later, yields blank
            // text rather than an error.
            default:
                return "";
        }
    }

    /// <summary>
    /// Spanish and Portuguese both return "RECOMPENSA".
    /// </summary>
    public string GetREWARD()
    {
        if (lang == SystemLanguage.Spanish)
            return "RECOMPENSA";
        if (lang == SystemLanguage.German)
            return "BELOHNUNG";
        if (lang == SystemLanguage.Italian)
            return "RICOMPENSA";
        if (lang == SystemLanguage.French)
            return "RÉCOMPENSE";
        if (lang == SystemLanguage.Russian)
            return "ВОЗНАГРАЖДЕНИЕ";
        if (lang == SystemLanguage.Portuguese)
            return "RECOMPENSA";

        return "REWARD";
    }

    /// <summary>
    /// Spanish, Italian, French and English all return "COMBO"; German and Portuguese use longer
    /// words.
    /// </summary>
    public string GetCOMBO()
    {
        if (lang == SystemLanguage.Spanish)
            return "COMBO";
        if (lang == SystemLanguage.German)
            return "KOMBINATION";
        if (lang == SystemLanguage.Italian)
            return "COMBO";
        if (lang == SystemLanguage.French)
            return "COMBO";
        if (lang == SystemLanguage.Russian)
            return "КОМБО";
        if (lang == SystemLanguage.Portuguese)
            return "COMBINAÇÃO";

        return "COMBO";
    }

    /// <summary>
    /// Returns the name of a path booster. The braces around each case only scope its block, and
    /// every path inside them returns, so no case falls through to the next.
    /// </summary>
    public string GetPathBooster(PathBoosterType pathBooster)
    {
        switch (pathBooster)
        {
            case PathBoosterType.Pause:
            {
                if (lang == SystemLanguage.Spanish)
                    return "PAUSA";
                if (lang == SystemLanguage.German)
                    return "PAUSE";
                if (lang == SystemLanguage.Italian)
                    return "PAUSA";
                if (lang == SystemLanguage.French)
                    return "PAUSE";
                if (lang == SystemLanguage.Russian)
                    return "ПАУЗА";
                if (lang == SystemLanguage.Portuguese)
                    return "PAUSAR";

                return "PAUSE";
            }
            case PathBoosterType.Reverse:
            {
                if (lang == SystemLanguage.Spanish)
                    return "MARCHA ATRÁS";
                if (lang == SystemLanguage.German)
                    return "RÜCKWÄRTS";
                if (lang == SystemLanguage.Italian)
                    return "ROVESCIO";
                if (lang == SystemLanguage.French)
                    return "INVERSÉ";
                if (lang == SystemLanguage.Russian)
                    return "РЕВЕРС";
                if (lang == SystemLanguage.Portuguese)
                    return "REVERTER";

                return "REVERSE";
            }
            case PathBoosterType.Slow:
            {
                if (lang == SystemLanguage.Spanish)
                    return "FRENAR";
                if (lang == SystemLanguage.German)
                    return "LANGSAMER";
                if (lang == SystemLanguage.Italian)
                    return "RALLENTA";
                if (lang == SystemLanguage.French)
                    return "RALENTIR";
                if (lang == SystemLanguage.Russian)
                    return "ЗАМЕДЛЕНИЕ";
                if (lang == SystemLanguage.Portuguese)
                    return "DESACELERE";

                return "SLOW";
            }
            // Any other PathBoosterType value returns an empty string.
            default:
                return "";
        }
    }

    /// <summary>
    /// This is one of three tap hints, along with GetTAPTOCHANGECOLORS and GetTAPTOUSE. Each uses
    /// the same chain of six language checks with English as the fallback.
    /// </summary>
    public string GetTAPTOMATCH()
    {
        if (lang == SystemLanguage.Spanish)
            return "TOCA PARA COMBINAR";
        if (lang == SystemLanguage.German)
            return "TIPPE, UM ZU KOMBINIEREN";
        if (lang == SystemLanguage.Italian)
            return "TOCCA PER ABBINARE";
        if (lang == SystemLanguage.French)
            return "TOUCHEZ POUR COMBINER";
        if (lang == SystemLanguage.Russian)
            return "НАЖМИТЕ, ЧТОБЫ СОЕДИНИТЬ";
        if (lang == SystemLanguage.Portuguese)
            return "TOQUE PARA CORRESPONDER";

        return "TAP TO MATCH";
    }

    /// <summary>
    /// The Portuguese branch returns the much shorter "BOA!", so the text length varies widely
    /// between languages here.
    /// </summary>
    public string GetWELLDONE()
    {
        if (lang == SystemLanguage.Spanish)
            return "¡BIEN HECHO!";
        if (lang == SystemLanguage.German)
            return "SEHR GUT!";
        if (lang == SystemLanguage.Italian)
            return "BEN FATTO!";
        if (lang == SystemLanguage.French)
            return "TRÉS BIEN JOUÉ!";
        if (lang == SystemLanguage.Russian)
            return "ОТЛИЧНО СРАБОТАНО!";
        if (lang == SystemLanguage.Portuguese)
            return "BOA!";

        return "WELL DONE!";
    }

    public string GetTAPTOCHANGECOLORS()
    {
        if (lang == SystemLanguage.Spanish)
            return "TOCA PARA CAMBIAR DE COLOR";
        if (lang == SystemLanguage.German)
            return "TIPPE, UM FARBE ZU WECHSELN";
        if (lang == SystemLanguage.Italian)
            return "TOCCA PER CAMBIARE COLORE";
        if (lang == SystemLanguage.French)
            return "TOUCHEZ POUR CHANGER DE COULEUR";
        if (lang == SystemLanguage.Russian)
            return "НАЖМИТЕ, ЧТОБЫ ИЗМЕНИТЬ ЦВЕТ";
        if (lang == SystemLanguage.Portuguese)
            return "TOQUE PARA ALTERAR A COR";

        return "TAP TO CHANGE COLOR";
    }

    public string GetTAPTOUSE()
    {
        if (lang == SystemLanguage.Spanish)
            return "TOCA PARA USAR";
        if (lang == SystemLanguage.German)
            return "TIPPE, UM ZU VERWENDEN";
        if (lang == SystemLanguage.Italian)
            return "TOCCA PER UTILIZZARE";
        if (lang == SystemLanguage.French)
            return "TOUCHEZ POUR UTILISER";
        if (lang == SystemLanguage.Russian)
            return "НАЖМИТЕ, ЧТОБЫ ИСПОЛЬЗОВАТЬ";
        if (lang == SystemLanguage.Portuguese)
            return "TOQUE PARA USAR";

        return "TAP TO USE";
    }

    /// <summary>
    /// Returns the description for one of four booster types. Each case returns on every path, and
    /// an unhandled BoosterType returns an empty string.
    /// </summary>
    public string GetBoosterDesc(BoosterType booster)
    {
        switch (booster)
        {
            case BoosterType.Bomb:
            {
                if (lang == SystemLanguage.Spanish)
                    return "ELIMINA TODAS LAS GEMAS EN UN RADIO.";
                if (lang == SystemLanguage.German)
                    return "ENTFERNT ALLE EDELSTEINE IN EINEM KREIS";
                if (lang == SystemLanguage.Italian)
                    return "ELIMINA TUTTE LE GEMME IN UN RAGGIO CIRCOLARE";
                if (lang == SystemLanguage.French)
                    return "RETIRE TOUS LES BIJOUX EN CERCLES";
                if (lang == SystemLanguage.Russian)
                    return "УДАЛЯЕТ ВСЕ ДРАГОЦЕННОСТИ В КРУГОВОМ РАДИУСЕ";
                if (lang == SystemLanguage.Portuguese)
                    return "LIMPA TODAS AS GEMAS EM RAIO CIRCULAR";

                return "CLEARS ALL JEWELS IN CIRCULAR RADIUS";
            }
            case BoosterType.ColorDestroyer:
            {
                if (lang == SystemLanguage.Spanish)
                    return "DESTRUYE TODAS LAS GEMAS DEL MISMO COLOR";
                if (lang == SystemLanguage.German)
                    return "ZERSTÖRT ALLE EDELSTEINE EINER FARBE";
                if (lang == SystemLanguage.Italian)
                    return "DISTRUGGE TUTTE LE GEMME DELLO STESSO COLORE";
                if (lang == SystemLanguage.French)
                    return "DÉTRUIT TOUS LES BIJOUX DE MÊME COULEUR";
                if (lang == SystemLanguage.Russian)
                    return "УНИЧТОЖАЕТ ВСЕ ДРАГОЦЕННОСТИ ОДНОГО ЦВЕТА";
                if (lang == SystemLanguage.Portuguese)
                    return "DESTRÓI TODAS AS GEMAS DA MESMA COR";

                return "DESTROYS ALL SAME COLOURED JEWELS";
            }
            case BoosterType.Destroyer:
            {
                if (lang == SystemLanguage.Spanish)
                    return "DESTRUYE UNA SOLA GEMA AL IMPACTAR.";
                if (lang == SystemLanguage.German)
                    return "ZERSTÖRT BEIM AUFTREFFEN EINEN EDELSTEIN";
                if (lang == SystemLanguage.Italian)
                    return "DISTRUGGE UNA SINGOLA GEMMA ALL'IMPATTO";
                if (lang == SystemLanguage.French)
                    return "DÉTRUIT UN SEUL BIJOU À L'IMPACT";
                if (lang == SystemLanguage.Russian)
                    return "УНИЧТОЖАЕТ ОТДЕЛЬНЫЙ ДРАГОЦЕННЫЙ КАМЕНЬ";
                if (lang == SystemLanguage.Portuguese)
                    return "DESTRÓI UMA ÚNICA GEMA NO IMPACTO";

                return "DESTROYS SINGLE JEWEL ON IMPACT";
            }
            case BoosterType.LightningBolt:
            {
                if (lang == SystemLanguage.Spanish)
                    return "ELIMINA TODAS LAS GEMAS EN LÍNEA RECTA";
                if (lang == SystemLanguage.German)
                    return "ENTFERNT ALLE EDELSTEINE IN EINER GERADEN LINIE";
                if (lang == SystemLanguage.Italian)
                    return "ELIMINA TUTTE LE GEMME IN UNA FILA DRITTA";
                if (lang == SystemLanguage.French)
                    return "RETIRE TOUS LES BIJOUX EN LIGNES DROITES";
                if (lang == SystemLanguage.Russian)
                    return "УДАЛЯЕТ ВСЕ ДРАГОЦЕННОСТИ ПО ПРЯМОЙ";
                if (lang == SystemLanguage.Portuguese)
                    return "LIMPA TODAS AS GEMAS EM LINHA RETA";

                return "CLEARS ALL JEWELS IN STRAIGHT LINE";
            }
            default:
                return "";
        }
    }
}
