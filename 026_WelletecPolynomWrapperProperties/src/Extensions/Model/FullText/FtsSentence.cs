namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText;

/// <summary>
/// Предложение для полнотекстового поиска.
/// </summary>
/// <typeparam name="TKey">Тип идентификатора предложения.</typeparam>
/// <typeparam name="TData">Тип данных, содержащихся в предложении.</typeparam>
public class FtsSentence<TKey, TData>(string text, TKey id, TData data)
{
 /// <summary>
 /// Данные, содержащиеся в предложении.
 /// </summary>
 public readonly TData Data = data;

 /// <summary>
 /// Идентификатор предложения.
 /// </summary>
 public readonly TKey Id = id;

 /// <summary>
 /// Текст.
 /// </summary>
 public string Text { get; set; } = text;
}
