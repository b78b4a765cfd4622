/*
 * Builds a straight-line dialogue from an array of DialogueElement records: each element becomes a
 * Phrase, and the Phrase is linked to the following one through its answers. Speakers are resolved
 * from SpeakerElement records into PhraseSpeaker values, each holding an icon sprite loaded from
 * Resources and a name locale key. A speaker can be a random party member, a given character, a
 * given NPC, or a speaker entity. CreatePhrase recurses from index 0 to the end, so each later
 * phrase exists before the phrase that points to it. The Dialogue keeps the first and last phrase.
 * Setters are private, but a Phrase's answer list and a PhraseAnswer's callback can still grow
 * after construction.
 */
using System.Collections.Generic;
using UnityEngine;

public class Dialogue
{
// ================================ CONST ================================
    public const string DEFAULT_ANSWER_LOCALE_KEY = "Glossary/Action/Continue";

// ================================ CONSTRUCTOR ================================
    public Dialogue(PhraseSpeaker initialLeftSpeaker, PhraseSpeaker initialRightSpeaker,
        Phrase startPhrase, Phrase lastPhrase)
    {
        this.initialLeftSpeaker = initialLeftSpeaker;
        this.initialRightSpeaker = initialRightSpeaker;
        this.startPhrase = startPhrase;
        this.lastPhrase = lastPhrase;
    }

// ================================ PROPERTIES ================================
    public bool valid => this.startPhrase != null;

    public PhraseSpeaker initialLeftSpeaker { get; private set; }
    public PhraseSpeaker initialRightSpeaker { get; private set; }
    public Phrase startPhrase { get; private set; }
    public Phrase lastPhrase { get; private set; }

// ================================ STATIC METHODS ================================
	public static PhraseSpeaker CreateSpeaker(SpeakerElement element, int additionalSeed = 0)
    {
        switch (element.speakerType)
        {
            // 랜덤 캐릭터
            case EDialogueSpeakerType.RANDON_CHARACTER:
                // The run seed shifted by the caller's offset drives the random pick among party
                // slots.
                var seed = RogueLikeController.Seed + additionalSeed;
                var characters = GamerController.gamer.partyInfo.party;
                var character = characters.Random(seed);
                // The random pick can land on an empty party slot, so fall back to the first
                // non-null slot in array order.
                if (character == null)
                {
                    for (int i = 0; i < characters.Length; i++)
                    {
                        if (characters[i] != null)
                        {
                            character = characters[i];
                            break;
                        }
                    }
                }
                // The level 1 entity of the chosen character's base id supplies the icon and name.
                var characterEntity = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(character.baseId, 1);
                return CreateSpeaker(characterEntity);

            // 지정된 캐릭터
            case EDialogueSpeakerType.SPECIFIED_CHARACTER:
                var targetCharacterEntity =
                    GameDictionaries.GetCharacterEntityByBaseIdAndLevel(element.speakerTypeId, 1);
                return CreateSpeaker(targetCharacterEntity);

            // 지정된 NPC
            case EDialogueSpeakerType.SPECIFIED_NPC:
                var npcEntity = GameDictionaries.GetNPCEntityByBaseIdAndLevel(element.speakerTypeId, 1);
                return CreateSpeaker(npcEntity);

            // 화자
            case EDialogueSpeakerType.SPEAKER:
                var targetSpeakerEntity = GameDictionaries.GetEntityById<int, SpeakerEntity>(element.speakerTypeId);
                return CreateSpeaker(targetSpeakerEntity);

            // Any other speaker type gives a speaker with a null icon and an empty name key.
            default:
                return PhraseSpeaker.empty;
        }
    }

    public static PhraseSpeaker CreateSpeaker(SpeakerEntity entity)
    {
        if (entity == null)
            return PhraseSpeaker.empty;
        // Speaker entities use IconName, while the character overload below uses BestiaryIconName.
        var icon = Resources.Load<Sprite>(entity.IconName);
        return new PhraseSpeaker(icon, entity.NameLocaleKey);
    }

    public static PhraseSpeaker CreateSpeaker(BaseCharacterEntity entity)
    {
        if (entity == null)
            return PhraseSpeaker.empty;
        var icon = Resources.Load<Sprite>(entity.BestiaryIconName);
        return new PhraseSpeaker(icon, entity.NameLocaleKey);
    }

    public static Dialogue CreateDialogue(DialogueElement[] elements, 
        SpeakerElement leftSpeakerElement, SpeakerElement rightSpeakerElement, int additionalSeed = 0)
    {
        // Both sides are resolved with the same seed offset.
        var leftSpeaker = Dialogue.CreateSpeaker(leftSpeakerElement, additionalSeed);
        var rightSpeaker = Dialogue.CreateSpeaker(rightSpeakerElement, additionalSeed);
        return CreateDialogue(elements, leftSpeaker, rightSpeaker);
    }

    // 초기 플로우 생성
    public static Dialogue CreateDialogue(DialogueElement[] elements, PhraseSpeaker leftSpeaker, PhraseSpeaker rightSpeaker)
    {
        var firstPhrase = CreatePhrase(0, elements, leftSpeaker, rightSpeaker, out Phrase lastPhrase);
        return new Dialogue(leftSpeaker, rightSpeaker, firstPhrase, lastPhrase);
    }

    // 연결된 다음 대화를 만든다.
    private static Phrase CreatePhrase(int index, DialogueElement[] elements, 
        PhraseSpeaker leftSpeaker, PhraseSpeaker rightSpeaker, out Phrase lastPhrase)
    {
        // 마지막이면 null을 반환
        if(index >= elements.Length)
        {
            // Only reached for an empty array, because the recursive call below checks the bounds
            // itself.
            lastPhrase = null;
            return null;
        }
        var element = elements[index];
        // An override speaker is resolved with seed offset 0; otherwise the side flag picks the
        // shared left or right speaker.
        var speaker = element.isOverrideSpeaker
            ? CreateSpeaker(element.overrideSpeaker)
            : (element.speakerSideAtRight ? rightSpeaker : leftSpeaker);
        Phrase nextPhrase = null;
        Phrase lastOfRest = null;
        var nextIndex = index + 1;
        if(nextIndex < elements.Length)
        {
            // The rest of the chain is built first, so recursion depth equals the element count.
            nextPhrase = CreatePhrase(nextIndex, elements, leftSpeaker, rightSpeaker, out lastOfRest);
        }

        List<PhraseAnswer> answers = new List<PhraseAnswer>();
        // Example with elements A and B: if A has two answer keys, A gets two answers that both
        // lead to B. B has no keys, so it gets one Continue answer whose next is null.
        if(element.answerLocaleKeys.Length > 0)
        {
            for (int i = 0; i < element.answerLocaleKeys.Length; i++)
            {
                var answer = new PhraseAnswer(element.answerLocaleKeys[i], true, nextPhrase, null);
                answers.Add(answer);
            }
        }
        else
        {
            var answer = new PhraseAnswer(DEFAULT_ANSWER_LOCALE_KEY, true, nextPhrase, null);
            answers.Add(answer);
        }

        var phrase = new Phrase(speaker, element.speakerSideAtRight, element.phraseLocaleKey, answers);
        // The deepest phrase reports itself as last, and each caller passes that value back up
        // unchanged. For a single element, the phrase is its own last.
        lastPhrase = lastOfRest != null ? lastOfRest : phrase;
        return phrase;
    }
}

/// <summary>
/// One line of dialogue: who speaks, on which side, the text key, and the answers that lead onward.
/// </summary>
public class Phrase
{
    // 변하지 않는 데이터이므로, 접근 방식은 Property 형태로 하고, immutate 하게 관리하자.
    public PhraseSpeaker speaker { get; private set; }
    public bool speakerSideAtRight { get; private set; }
    public string phraseLocaleKey { get; private set;}
    public List<PhraseAnswer> answers { get; private set; }

    public Phrase(PhraseSpeaker speaker, bool speakerSideAtRight, string phraseLocaleKey, List<PhraseAnswer> answers)
    {
        this.speaker = speaker;
        this.speakerSideAtRight = speakerSideAtRight;
        this.phraseLocaleKey = phraseLocaleKey;
        this.answers = answers;
    }

    /// <summary>
    /// Inserting at 0 shifts the existing answers down. The list is the same instance passed to the
    /// constructor, so other holders of it see the change.
    /// </summary>
    public void AddFirstAnswer(PhraseAnswer answer)
    {
        this.answers.Insert(0, answer);
    }

    public void AddLastAnswer(PhraseAnswer answer)
    {
        this.answers.Add(answer);
    }
}

/// <summary>
/// A selectable reply with its text key, its availability flag, the phrase it leads to (null ends
/// the chain), and an optional callback.
/// </summary>
public class PhraseAnswer
{
    public string textLocaleKey { get; private set; }
    public bool isAvailable { get; private set; }   // 계산된 초기값
    public Phrase next { get; private set; }
    public System.Action callback { get; private set; }

    public PhraseAnswer(string textLocaleKey, bool isAvailable, Phrase next, System.Action callback)
    {
        this.textLocaleKey = textLocaleKey;
        this.isAvailable = isAvailable;
        this.next = next;
        this.callback = callback;
    }

    public void AddCallback(System.Action additionalCallback)
    {
        // Delegate combination appends to the invocation list; when the callback is null, the
        // result is just the added action.
        callback += additionalCallback;
    }
}

/// <summary>
/// A value type, so assigning it copies the icon reference and key.
/// </summary>
public struct PhraseSpeaker
{
    public UnityEngine.Sprite icon;
    public string localeKey;

    public PhraseSpeaker(UnityEngine.Sprite icon, string localeKey)
    {
        this.icon = icon;
        this.localeKey = localeKey;
    }

    /// <summary>
    /// Builds a new value on every access.
    /// </summary>
    public static PhraseSpeaker empty => new PhraseSpeaker(null, string.Empty);
}
