using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CalroRo.Mobile.Global;
using CalroRo.Mobile.ViewModels;
using Plugin.RestClient;
using Xunit;

namespace CalroRo.Tests
{
    public class RestClientTests : AppTest
    {
        readonly RestClient<TaskModel> _client = new RestClient<TaskModel>();

        [Fact]
        public async Task Tasks_are_created_listed_changed_and_removed()
        {
            Assert.True(await _client.PostAsync(new TaskModel { Title = "Tondre", Content = "jardin" }));
            // The test takes the last task listed as the one just posted; CreatedAt is filled in
            // on the way.
            var task = (await _client.GetAsync(SharedData.WebServiceUrl)).Last();
            Assert.Equal("Tondre", task.Title);
            Assert.NotEqual(default, task.CreatedAt);

            task.Title = "Tailler";
            Assert.True(await _client.PutAsync(task.Id, task));
            Assert.Equal("Tailler", (await _client.GetAsync(SharedData.WebServiceUrl)).Single(t => t.Id == task.Id).Title);

            Assert.True(await _client.DeleteAsync(task.Id, task));
            Assert.DoesNotContain(await _client.GetAsync(SharedData.WebServiceUrl), t => t.Id == task.Id);
            // Deleting or updating an id that is gone gives false, without throwing.
            Assert.False(await _client.DeleteAsync(task.Id, task));
            Assert.False(await _client.PutAsync(task.Id, task));
        }

        [Fact]
        public async Task Posting_a_json_string_creates_one_item()
        {
            // Counts are compared rather than contents, because other tests add tasks to the same
            // server.
            var before = (await _client.GetAsync(SharedData.WebServiceUrl)).Count;
            var answer = await RestClient<TaskModel>.PostDataAsyncFromJsonString(SharedData.WebServiceUrl, "{\"Title\":\"Laver\"}");
            Assert.True(answer.IsSuccessStatusCode);
            Assert.Equal(before + 1, (await _client.GetAsync(SharedData.WebServiceUrl)).Count);
        }

        [Fact]
        public void Select_picture_keeps_the_path_picked_and_forgets_it_when_cancelled()
        {
            Start();
            var picture = Path.GetTempFileName();
            Do("pick " + picture);
            var model = new CommunViewModel();
            model.SelectPicture.Execute(null);
            Assert.Equal(picture, SharedTools.File);
            Assert.Equal(picture, model.pathImage);
            Assert.Equal(picture, Property("ImgUrl"));

            // With no file picked, the command clears SharedTools.File but the model keeps the
            // last path.
            model.SelectPicture.Execute(null);
            Assert.Null(SharedTools.File);
            Assert.Equal(picture, model.pathImage);
        }
    }
}
